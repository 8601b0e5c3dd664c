// Part of the Unity engine stand-in: UnityEngine.Networking (UnityWebRequest and its handlers) and UnityEngine.WWW, over HttpClient.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public abstract class DownloadHandler : IDisposable
    {
        internal byte[] received;

        public string text
        {
            get
            {
                if (received == null) return "";
                var s = Encoding.UTF8.GetString(received);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public abstract class UploadHandler : IDisposable
    {
        internal byte[] raw;

        public byte[] data { get { return raw; } }

        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { raw = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest webRequest;

        // Blocks (real time, bounded by the request's timeout) until the response has arrived,
        // so a coroutine waiting on it resumes on the next frame whatever the network's speed.
        public override bool isDone { get { return webRequest.isDone; } }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPUT = "PUT";

        /// <summary>
        /// Every request here is cut off after this many seconds, and this stub gives no way to
        /// change that limit. Unity's UnityWebRequest, by contrast, waits without a limit unless
        /// its timeout property is set.
        /// </summary>
        const int MaxWaitSeconds = 15;

        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        Task<Response> pending;
        bool done;

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;

        public string error { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
            : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return Put(uri, Encoding.UTF8.GetBytes(bodyData));
        }

        public void SetRequestHeader(string name, string value)
        {
            headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        // Starts the request at once on the thread pool; the body is taken from the upload handler now.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (pending != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its method cannot be called again");
            var message = new HttpRequestMessage(new HttpMethod(method ?? kHttpVerbGET), url);
            byte[] body = uploadHandler != null ? uploadHandler.data : null;
            if (body != null)
            {
                message.Content = new ByteArrayContent(body);
                message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/octet-stream");
            }
            foreach (var h in headers)
            {
                if (message.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
                // A content header (e.g. Content-Type) on a request without body goes on empty content.
                if (message.Content == null) message.Content = new ByteArrayContent(new byte[0]);
                message.Content.Headers.Remove(h.Key);
                message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            var client = Http.ClientFor(Environment.GetEnvironmentVariable("UNITY_HTTP_PROXY"));
            pending = Task.Run(() => Http.Send(client, message, MaxWaitSeconds));
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        /// <summary>
        /// Unity's isDone only reports whether the request has finished. Here, the first read after
        /// SendWebRequest blocks the calling thread until the response arrives or the time limit
        /// passes, so once a request is sent this property never returns false.
        /// </summary>
        public bool isDone
        {
            get
            {
                if (done) return true;
                if (pending == null) return false;
                // Send cancels itself after the timeout; the extra second only guards against a stuck task.
                if (!pending.Wait(TimeSpan.FromSeconds(MaxWaitSeconds + 1)))
                    Apply(new Response { error = "Request timeout" });
                else
                    Apply(pending.Result);
                return true;
            }
        }

        void Apply(Response r)
        {
            done = true;
            if (downloadHandler != null) downloadHandler.received = r.body;
            // A failed connection, or an error status.
            error = r.error ?? (r.code >= 400 ? "HTTP/1.1 " + r.code + " " + r.reason : null);
        }

        public void Dispose()
        {
            if (disposeUploadHandlerOnDispose && uploadHandler != null) uploadHandler.Dispose();
            if (disposeDownloadHandlerOnDispose && downloadHandler != null) downloadHandler.Dispose();
        }

        internal class Response
        {
            public string error;
            public long code;
            public string reason;
            public byte[] body;
        }
    }

    // One shared HttpClient without proxy, and one per distinct UNITY_HTTP_PROXY value.
    static class Http
    {
        static readonly object gate = new object();
        static HttpClient direct;
        static readonly Dictionary<string, HttpClient> proxied = new Dictionary<string, HttpClient>();

        public static HttpClient ClientFor(string proxy)
        {
            lock (gate)
            {
                if (string.IsNullOrEmpty(proxy))
                    return direct ?? (direct = Make(new HttpClientHandler { UseProxy = false }));
                HttpClient client;
                if (!proxied.TryGetValue(proxy, out client))
                {
                    client = Make(new HttpClientHandler { Proxy = new WebProxy(proxy), UseProxy = true });
                    proxied[proxy] = client;
                }
                return client;
            }
        }

        static HttpClient Make(HttpClientHandler handler)
        {
            return new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        }

        public static async Task<UnityWebRequest.Response> Send(HttpClient client, HttpRequestMessage message, int seconds)
        {
            var r = new UnityWebRequest.Response();
            using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(seconds)))
            using (message)
            {
                try
                {
                    using (var response = await client.SendAsync(message, cts.Token).ConfigureAwait(false))
                    {
                        r.code = (long)response.StatusCode;
                        r.reason = response.ReasonPhrase;
                        r.body = await response.Content.ReadAsByteArrayAsync(cts.Token).ConfigureAwait(false);
                    }
                }
                catch (OperationCanceledException)
                {
                    r.error = "Request timeout";
                }
                catch (HttpRequestException e)
                {
                    if (e.HttpRequestError == HttpRequestError.NameResolutionError)
                        r.error = "Cannot resolve destination host";
                    else if (e.HttpRequestError == HttpRequestError.ConnectionError)
                        r.error = "Cannot connect to destination host";
                    else
                        r.error = e.Message;
                }
                catch (Exception e)
                {
                    r.error = e.Message;
                }
            }
            return r;
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    // The old web access class: the GET starts when it is made; `yield return www` waits for it.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;

        public WWW(string url)
        {
            request = UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public bool isDone { get { return request.isDone; } }
        public override bool keepWaiting { get { return !isDone; } }

        // Reading a result waits for it, as isDone does.
        public string error { get { return isDone ? request.error : null; } }
        public string text { get { return isDone ? request.downloadHandler.text : ""; } }

        public void Dispose() { request.Dispose(); }
    }
}
