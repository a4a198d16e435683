// Stand-in for the push-notification server (not the real service): listens on 127.0.0.1 and keeps in
// memory the device tokens that POST /pushmessage/register adds and POST /pushmessage/remove takes away,
// both with the body {"DeviceToken":"..."}. Each answers {"result":true} when it could register the token
// (one word, no spaces) or remove it (it was registered), {"result":false} otherwise.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Services
{
    public class PushServer : LocalServer
    {
        readonly HashSet<string> tokens = new HashSet<string>();

        /// <summary>The address to set as the manager's pushurl.</summary>
        public readonly string Url;

        /// <summary>Starts listening on 127.0.0.1 at that port (0 = any free port).</summary>
        public PushServer()
        {
            Url = Root;
        }

        /// <summary>The tokens registered now.</summary>
        public string[] Tokens { get { lock (tokens) return tokens.ToArray(); } }

        protected override string Answer(HttpListenerRequest request, string body, out int status)
        {
            string path = request.Url.AbsolutePath;
            bool known = request.HttpMethod == "POST" && (path == "/pushmessage/register" || path == "/pushmessage/remove");
            bool result = false;
            if (known)
            {
                string token = null;
                try { token = (string)JObject.Parse(body)["DeviceToken"]; }
                catch (Exception) { }
                lock (tokens)
                {
                    if (path == "/pushmessage/remove") result = token != null && tokens.Remove(token);
                    else if (!string.IsNullOrEmpty(token) && !token.Any(char.IsWhiteSpace)) { tokens.Add(token); result = true; }
                }
            }
            status = known ? 200 : 404;
            return result ? "{\"result\":true}" : "{\"result\":false}";
        }
    }
}
