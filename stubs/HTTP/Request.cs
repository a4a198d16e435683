// Stand-in for the HTTP request library that PELTAROHttpRequest hands to: a request sent with
// System.Net.Http off the main thread, its callback run on the main thread at the next frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace HTTP
{
    public class Request
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly string method;
        readonly Uri uri;
        readonly byte[] bytes;
        /// <summary>Seconds before the request gives up.</summary>
        public float timeout;
        public Response response;
        public Exception exception;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public Request(string method, string uri, byte[] bytes)
        {
            this.method = method;
            this.uri = new Uri(uri);
            this.bytes = bytes;
        }

        public void SetHeader(string name, string value) { headers[name] = value; }

        /// <summary>Sends the request; the callback gets it back with its response, or its exception.</summary>
        public void Send(Action<Request> callback)
        {
            Host.BeginWork();
            Task.Run(async () =>
            {
                try
                {
                    using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), uri))
                    using (CancellationTokenSource cancel = new CancellationTokenSource(TimeSpan.FromSeconds(timeout)))
                    {
                        if (bytes != null && bytes.Length > 0) message.Content = new ByteArrayContent(bytes);
                        foreach (KeyValuePair<string, string> h in headers) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        using (HttpResponseMessage answer = await client.SendAsync(message, cancel.Token))
                            response = new Response((int)answer.StatusCode, await answer.Content.ReadAsByteArrayAsync());
                    }
                }
                catch (Exception e) { exception = e is TaskCanceledException ? new TimeoutException("timed out after " + timeout + " s") : e; }
                Host.Post(() =>
                {
                    try { callback?.Invoke(this); }
                    catch (Exception e) { Debug.LogException(e); }
                });
                Host.EndWork();
            });
        }
    }

    public class Response
    {
        public int status;
        public byte[] bytes;

        public Response(int status, byte[] bytes)
        {
            this.status = status;
            this.bytes = bytes;
        }

        public string Text { get { return Encoding.UTF8.GetString(bytes); } }
    }
}
