// Stand-in for Unity's web requests (WWW, WWWForm, UnityWebRequest, DownloadHandler, AsyncOperation):
// real HTTP through one shared HttpClient (which honours HTTP_PROXY), run on the thread pool.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    // The shared request runner: fills in status, body and error, then marks the request done.
    class HttpCall
    {
        static readonly HttpClient client = new HttpClient();
        public volatile bool done;
        public long status;
        public string text, error, reason;

        public HttpCall(HttpRequestMessage request)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage r = await client.SendAsync(request))
                    {
                        status = (long)r.StatusCode;
                        reason = r.ReasonPhrase;
                        text = await r.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception e) { error = e.Message; }
                done = true;
            });
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        HttpCall call;
        public WWW(string url) { call = new HttpCall(new HttpRequestMessage(HttpMethod.Get, url)); }
        public override bool keepWaiting { get { return !call.done; } }
        public string error
        {
            get
            {
                if (!call.done) return null;
                return call.error ?? (call.status >= 200 && call.status < 300 ? null : call.status + " " + call.reason);
            }
        }
        /// <summary>
        /// Does nothing in this stub, so the request keeps running to its end, unlike Unity, where
        /// Dispose aborts the download and frees it.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always true in this base class, unlike Unity, which reports whether the operation has
        /// finished; only the web request subclass here follows its call.
        /// </summary>
        public virtual bool isDone { get { return true; } }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone { get { return webRequest.call.done; } }
    }

    public class DownloadHandler
    {
        internal UnityWebRequest request;
        public string text { get { return request.call?.text; } }
    }

    public class UnityWebRequest : IDisposable
    {
        HttpRequestMessage message;
        internal HttpCall call;
        public DownloadHandler downloadHandler { get; }

        UnityWebRequest(HttpRequestMessage message)
        {
            this.message = message;
            downloadHandler = new DownloadHandler { request = this };
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(new HttpRequestMessage(HttpMethod.Get, uri)); }

        // The form's fields go as application/x-www-form-urlencoded, as Unity sends a form without files.
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(new HttpRequestMessage(HttpMethod.Post, uri) { Content = new FormUrlEncodedContent(formData.fields) });
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            call = new HttpCall(message);
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        public bool isDone { get { return call != null && call.done; } }
        public bool isNetworkError { get { return isDone && call.error != null; } }
        public bool isHttpError { get { return isDone && call.error == null && call.status >= 400; } }

        public string error
        {
            get
            {
                if (isNetworkError) return call.error;
                return isHttpError ? "HTTP/1.1 " + call.status + " " + call.reason : null;
            }
        }

        public void Dispose() { message.Dispose(); }
    }
}
