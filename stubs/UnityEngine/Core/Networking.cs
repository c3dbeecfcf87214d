// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>A real HTTP GET with System.Net.Http.HttpClient. The proxy comes from the http_proxy
    /// (or HTTP_PROXY) environment variable read at send time; hosts listed in no_proxy go direct.</summary>
    public class UnityWebRequest
    {
        public const string kHttpVerbGET = "GET";

        static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();

        Task task;
        UnityWebRequestAsyncOperation operation;

        public UnityWebRequest() { }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }

        public string method { get; set; } = kHttpVerbGET;

        /// <summary>Seconds; 0 means the default of 30 s here (a headless run must not hang).</summary>
        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

        public string error { get; private set; }

        public long responseCode { get; private set; }

        public Result result { get; private set; } = Result.InProgress;

        public bool isDone { get { return task != null && task.IsCompleted; } }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) return operation;
            operation = new UnityWebRequestAsyncOperation(this);
            task = Run();
            return operation;
        }

        async Task Run()
        {
            try
            {
                Uri uri = new Uri(url);
                HttpClient client = ClientFor(uri);
                // Always sends a GET, whatever `method` holds, unlike Unity, which sends the verb
                // set in `method`.
                using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30)))
                using (HttpResponseMessage response = await client.GetAsync(uri, cts.Token).ConfigureAwait(false))
                {
                    responseCode = (long)response.StatusCode;
                    byte[] data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    downloadHandler.SetData(data);
                    if (response.IsSuccessStatusCode) result = Result.Success;
                    else
                    {
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                        result = Result.ProtocolError;
                    }
                }
            }
            catch (Exception e)
            {
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host (" + e.Message + ")";
                result = Result.ConnectionError;
            }
        }

        static HttpClient ClientFor(Uri uri)
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
            if (uri.Scheme == "https") proxy = Environment.GetEnvironmentVariable("https_proxy") ?? Environment.GetEnvironmentVariable("HTTPS_PROXY") ?? "";
            if (proxy.Length > 0 && Bypassed(uri.Host)) proxy = "";
            lock (clients)
            {
                if (!clients.TryGetValue(proxy, out HttpClient client))
                {
                    HttpClientHandler handler = new HttpClientHandler();
                    if (proxy.Length > 0)
                    {
                        if (!proxy.Contains("://")) proxy = "http://" + proxy;
                        handler.Proxy = new WebProxy(new Uri(proxy));
                        handler.UseProxy = true;
                    }
                    else handler.UseProxy = false;
                    client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
                    clients[proxy] = client;
                }
                return client;
            }
        }

        static bool Bypassed(string host)
        {
            string noProxy = Environment.GetEnvironmentVariable("no_proxy") ?? Environment.GetEnvironmentVariable("NO_PROXY") ?? "";
            foreach (string entry in noProxy.Split(','))
            {
                string e = entry.Trim().TrimStart('*');
                if (e.Length == 0) continue;
                if (e == "*" || host == e.TrimStart('.') || host.EndsWith(e.StartsWith(".") ? e : "." + e)) return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike Unity's enum, this one has no DataProcessingError; a finished request here ends
        /// only in Success, ConnectionError or ProtocolError.
        /// </summary>
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3 }
    }

    /// <summary>Done when the request's task has finished.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }

        public UnityWebRequest webRequest { get; }

        public override bool isDone { get { return webRequest.isDone; } }
    }

    public class DownloadHandler
    {
        byte[] bytes;

        internal void SetData(byte[] data) { bytes = data; }

        public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
    }
}
