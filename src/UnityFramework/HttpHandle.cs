/*
 * Runs one HTTP request on an HttpClient supplied by the caller. It either reads the body as text
 * into Result or streams it to a file, resuming a partial download when asked. It then reports
 * back once through PlayerLoop.Post: the callback gets this handle on success and null on failure.
 * Finish cancels the shared token, which aborts a running transfer and also suppresses a callback
 * that is still queued.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 一次 HTTP 请求：后台线程收数据，完成后把回调交给主循环（PlayerLoop.Post）；失败时回调收到 null，Finish 之后不再回调
    /// </summary>
    public class HttpHandle
    {
        private Callback<HttpHandle> _callback;
        /// <summary>
        /// Each handle has one token, used by every await of the transfer and checked again in
        /// Done.
        /// </summary>
        private CancellationTokenSource _cancel = new CancellationTokenSource();

        /// <summary>
        /// 文本请求的结果
        /// </summary>
        public string Result { get; private set; }

        /// <summary>
        /// 调用者附带的参数
        /// </summary>
        public object CustomParameter { get; set; }

        /// <summary>
        /// 下载保存的文件名
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// 下载文件的总长度和已下载长度（字节）
        /// </summary>
        public long TotalLength { get; private set; }
        public long ReadLength { get; private set; }

        public HttpHandle(string fileName, Callback<HttpHandle> callback)
        {
            FileName = fileName;
            _callback = callback;
        }

        /// <summary>
        /// 请求地址加上版本参数
        /// </summary>
        public static string AddVersionSuffix(string url)
        {
            return url + "&version=" + ConfigManager.Instance.Version;
        }

        /// <summary>
        /// 结束请求：取消还没完成的传输，不再回调
        /// </summary>
        public void Finish()
        {
            _callback = null;
            _cancel.Cancel();
        }

        /// <summary>
        /// Because this is async void, the caller cannot await it, so every exception is caught
        /// here and passed to Done as the error text.
        /// </summary>
        internal async void LoadString(HttpClient client, string url)
        {
            string error = null;
            try
            {
                Result = await client.GetStringAsync(url, _cancel.Token);
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            Done(url, error);
        }

        internal async void LoadFile(HttpClient client, string url, string path, bool isContinue)
        {
            string error = null;
            try
            {
                Directory.CreateDirectory(path);
                string fullPath = Path.Combine(path, FileName);
                // Resumes only when asked and when a partial file exists: 3000 bytes on disk sends
                // the header Range: bytes=3000-.
                long start = isContinue && File.Exists(fullPath) ? new FileInfo(fullPath).Length : 0;
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
                if (start > 0)
                {
                    request.Headers.Range = new RangeHeaderValue(start, null);
                }
                // ResponseHeadersRead returns once the headers arrive, so the body is streamed
                // instead of buffered in memory.
                using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, _cancel.Token))
                {
                    // A non-success status throws and ends up reported as a failure.
                    response.EnsureSuccessStatusCode();
                    // 服务器不支持续传时从头下载
                    if (response.StatusCode != HttpStatusCode.PartialContent)
                    {
                        start = 0;
                    }
                    ReadLength = start;
                    // With a 206 reply, ContentLength is only the remaining part: start 3000 plus
                    // 7000 remaining gives 10000. A missing length leaves TotalLength equal to
                    // start.
                    TotalLength = start + (response.Content.Headers.ContentLength ?? 0);
                    // Append continues the partial file, while Create truncates it, so a restart
                    // from zero keeps no old bytes.
                    using (Stream input = await response.Content.ReadAsStreamAsync(_cancel.Token))
                    using (FileStream output = new FileStream(fullPath, start > 0 ? FileMode.Append : FileMode.Create))
                    {
                        byte[] buffer = new byte[8192];
                        int read;
                        while ((read = await input.ReadAsync(buffer, 0, buffer.Length, _cancel.Token)) > 0)
                        {
                            output.Write(buffer, 0, read);
                            ReadLength += read;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            Done(url, error);
        }

        private void Done(string url, string error)
        {
            PlayerLoop.Post(delegate
            {
                // The check runs on the main loop, so a Finish that comes after the transfer ended
                // but before this runs still stops the callback.
                if (_cancel.IsCancellationRequested)
                {
                    return;
                }
                if (error != null)
                {
                    Debug.LogWarning("HttpHandle: " + url + " 失败 " + error);
                }
                if (_callback != null)
                {
                    // Failure passes null, so the callback must check for it before reading Result
                    // or the lengths.
                    _callback(error == null ? this : null);
                }
            });
        }
    }
}
