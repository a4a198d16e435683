// Stand-in for the push-notification server (not the real service): listens on 127.0.0.1 and keeps in
// memory the device tokens that POST /pushmessage/register adds and POST /pushmessage/remove takes away,
// both with the body {"DeviceToken":"..."}. Each answers {"result":true} when it could register the token
// (one word, no spaces) or remove it (it was registered), {"result":false} otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Services
{
    public class PushServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly HashSet<string> tokens = new HashSet<string>();

        /// <summary>The address to set as the manager's pushurl.</summary>
        public readonly string Url;

        /// <summary>Starts listening on 127.0.0.1 at that port (0 = any free port).</summary>
        public PushServer(int port = 0)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            listener.BeginGetContext(Answer, null);
        }

        /// <summary>The tokens registered now.</summary>
        public string[] Tokens { get { lock (tokens) return tokens.ToArray(); } }

        void Answer(IAsyncResult ar)
        {
            HttpListenerContext context;
            try { context = listener.EndGetContext(ar); listener.BeginGetContext(Answer, null); }
            catch (Exception) { return; }
            string path = context.Request.Url.AbsolutePath;
            bool known = context.Request.HttpMethod == "POST" && (path == "/pushmessage/register" || path == "/pushmessage/remove");
            bool result = false;
            if (known)
            {
                string token = null;
                try { token = (string)JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd())["DeviceToken"]; }
                catch (Exception) { }
                lock (tokens)
                {
                    if (path == "/pushmessage/remove") result = token != null && tokens.Remove(token);
                    else if (!string.IsNullOrEmpty(token) && !token.Any(char.IsWhiteSpace)) { tokens.Add(token); result = true; }
                }
            }
            byte[] body = Encoding.UTF8.GetBytes(result ? "{\"result\":true}" : "{\"result\":false}");
            context.Response.StatusCode = known ? 200 : 404;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose() { listener.Close(); }
    }
}
