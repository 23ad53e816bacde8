/*
 * Lazily creates one NetworkManager whose single HttpClient, built in OnSingletonInit, is shared
 * by every request. Each request wraps its callback, and for downloads the file name, in a new
 * HttpHandle. It starts that handle with the shared client and returns it at once, so the caller
 * holds the handle while the work goes on.
 */
using System.Net.Http;

namespace UnityFramework
{
    /// <summary>
    /// 网络管理器：HTTP 请求在后台进行，回调在主循环里调用；失败时回调参数为 null
    /// </summary>
    public class NetworkManager : ISingleton
    {
        private static NetworkManager _instance;
        private HttpClient _client;

        private NetworkManager()
        {
        }

        public static NetworkManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NetworkManager();
                    // Called right after construction so that _client exists before any request
                    // hands it to a handle.
                    _instance.OnSingletonInit();
                }
                return _instance;
            }
        }

        public void OnSingletonInit()
        {
            _client = new HttpClient();
        }

        /// <summary>
        /// 请求文本，结果在 handle.Result
        /// </summary>
        public HttpHandle HttpStrAction(string url, Callback<HttpHandle> callback)
        {
            HttpHandle handle = new HttpHandle(null, callback);
            handle.LoadString(_client, url);
            return handle;
        }

        /// <summary>
        /// 下载文件到 path/fileName，isContinue 为真时接着已下载的部分续传
        /// </summary>
        public HttpHandle HttpLoadFileAction(string url, string path, string fileName, bool isContinue = false, Callback<HttpHandle> callback = null)
        {
            HttpHandle handle = new HttpHandle(fileName, callback);
            handle.LoadFile(_client, url, path, isContinue);
            return handle;
        }
    }
}
