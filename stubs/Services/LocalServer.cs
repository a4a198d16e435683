// Base of the service stand-ins (not a real service): an HTTP server on 127.0.0.1 only, at a free
// port, handing each request's method, path, headers and body to the stand-in and
// writing back its JSON answer.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Services
{
    public abstract class LocalServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();

        /// <summary>http://127.0.0.1:port</summary>
        protected readonly string Root;

        protected LocalServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Root + "/");
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        /// <summary>The JSON answer to a request, and its HTTP status.</summary>
        protected abstract string Answer(HttpListenerRequest request, string body, out int status);

        void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext context;
            try { context = listener.EndGetContext(ar); listener.BeginGetContext(OnRequest, null); }
            catch (Exception) { return; }
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            byte[] bytes = Encoding.UTF8.GetBytes(Answer(context.Request, body, out int status));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        public void Dispose() { listener.Close(); }
    }
}
