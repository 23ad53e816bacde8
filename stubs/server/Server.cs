// Stands in for the game's server: answers the "ac=" requests that ProxyNetData sends with the JSON files in data/,
// makes a blank PNG for /img/NAME_WxH.png, serves a file for the update download at /download/game.apk and a one-line
// page for the /page/ links that the answers hand to the phone's web view.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using BigGustave;

public static class Server
{
    static string _host;
    public static string DataPath = Path.Combine(AppContext.BaseDirectory, "data");

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? int.Parse(args[0]) : 8090);
        Thread.Sleep(Timeout.Infinite);
    }

    // Listens on a background thread until the returned listener is stopped, so a test can run it in-process.
    public static HttpListener Start(int port)
    {
        _host = "http://127.0.0.1:" + port;
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(_host + "/");
        listener.Start();
        Console.WriteLine("Game server stand-in listening on " + _host + "/ (data: " + DataPath + ")");
        Thread thread = new Thread(() =>
        {
            try
            {
                while (true)
                    ThreadPool.QueueUserWorkItem(Answer, listener.GetContext());
            }
            catch (HttpListenerException)
            {
            }
        });
        thread.IsBackground = true;
        thread.Start();
        return listener;
    }

    static void Answer(object state)
    {
        HttpListenerContext context = (HttpListenerContext)state;
        HttpListenerResponse response = context.Response;
        string url = context.Request.RawUrl;
        string path = context.Request.Url.AbsolutePath;
        try
        {
            Match img = Regex.Match(path, @"^/img/.*?(\d+)x(\d+)\.png$");
            if (url.Contains("ac="))
            {
                SendJson(response, url.Substring(url.IndexOf("ac=")));
            }
            else if (img.Success)
            {
                Send(response, "image/png", BlankPng(int.Parse(img.Groups[1].Value), int.Parse(img.Groups[2].Value)));
            }
            else if (path.StartsWith("/download/"))
            {
                SendApk(response);
            }
            else if (path.StartsWith("/page/"))
            {
                Send(response, "text/html; charset=utf-8", Encoding.UTF8.GetBytes("<html><body>" + path + "</body></html>"));
            }
            else
            {
                response.StatusCode = 404;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
            response.StatusCode = 500;
        }
        Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + context.Request.HttpMethod + " " + url + " -> " + response.StatusCode);
        response.Close();
    }

    // The file is data/AC_P.json when the request names a page p and that file exists, else data/AC.json.
    static void SendJson(HttpListenerResponse response, string query)
    {
        string ac = null;
        string page = null;
        foreach (string pair in query.Split('&', '?'))
        {
            string[] kv = pair.Split('=');
            if (kv[0] == "ac" && ac == null)
                ac = kv[1];
            else if (kv[0] == "p" && kv.Length > 1)
                page = kv[1];
        }
        string file = Path.Combine(DataPath, ac + "_" + page + ".json");
        if (page == null || !File.Exists(file))
            file = Path.Combine(DataPath, ac + ".json");
        if (!File.Exists(file))
        {
            response.StatusCode = 404;
            return;
        }
        string json = File.ReadAllText(file).Replace("{HOST}", _host);
        Send(response, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
    }

    static byte[] BlankPng(int width, int height)
    {
        return PngBuilder.Create(width, height, false).Save();
    }

    // 2 MB of zeros in 64 KB pieces, a little apart, so the game's progress can follow the length.
    static void SendApk(HttpListenerResponse response)
    {
        byte[] piece = new byte[64 * 1024];
        response.ContentType = "application/vnd.android.package-archive";
        response.ContentLength64 = 32 * piece.Length;
        for (int i = 0; i < 32; i++)
        {
            response.OutputStream.Write(piece, 0, piece.Length);
            Thread.Sleep(20);
        }
    }

    static void Send(HttpListenerResponse response, string contentType, byte[] body)
    {
        response.ContentType = contentType;
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body, 0, body.Length);
    }
}
