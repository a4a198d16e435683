// Stand-in for the account (sign-in) server that PELTARO's ClientAPI/ClientProtocol talk to. It
// listens on 127.0.0.1 only and keeps accounts, their auths, sessions, link codes and transfer
// tokens in memory. Endpoints under /api/: signin, presignin, accounts/me (GET, POST),
// accounts/me/bindings, accounts/me/bindings/unbind, accounts/me/link (create, apply), logout.
// The session comes in the X-API-SESSION header; errors answer {"error":{"code":N,"message":"..."}}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Services
{
    public class AccountServer : LocalServer
    {
        class Account
        {
            public string userId;
            public string trackingId;
            public List<(string type, string id)> auths = new List<(string, string)>();
        }

        class Error : Exception
        {
            public readonly int code, status;
            public Error(int code, string message, int status = 400) : base(message) { this.code = code; this.status = status; }
        }

        readonly object gate = new object();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<string, (string userId, string deviceId)> sessions = new Dictionary<string, (string, string)>();
        readonly Dictionary<string, string> linkCodes = new Dictionary<string, string>();
        readonly Dictionary<string, string> transferTokens = new Dictionary<string, string>();
        readonly Random random = new Random();

        /// <summary>Checks the token of an auth of another service (by type); device auths are checked here.</summary>
        public static readonly Dictionary<string, Func<string, string, string, bool>> Verifiers = new Dictionary<string, Func<string, string, string, bool>>();

        /// <summary>The address to put in the settings, ending in /api/.</summary>
        public readonly string Url;

        static AccountServer shared;

        /// <summary>One server for the whole run, started on a free port at first use.</summary>
        public static AccountServer Shared { get { return shared ?? (shared = new AccountServer()); } }

        AccountServer()
        {
            Url = Root + "/api/";
        }

        /// <summary>Drops every session, as when they expire at the server.</summary>
        public void ExpireSessions() { lock (gate) sessions.Clear(); }

        protected override string Answer(HttpListenerRequest request, string body, out int status)
        {
            status = 200;
            object answer;
            try
            {
                JObject json = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
                string path = request.Url.AbsolutePath;
                path = path.StartsWith("/api/") ? path.Substring(5) : path;
                lock (gate) answer = Handle(request.HttpMethod, path, json, request.Headers["X-API-SESSION"]);
            }
            catch (Error e) { status = e.status; answer = new { error = new { code = e.code, message = e.Message } }; }
            catch (JsonException e) { status = 400; answer = new { error = new { code = 1001, message = e.Message } }; }
            return JsonConvert.SerializeObject(answer);
        }

        object Handle(string method, string path, JObject json, string session)
        {
            switch (method + " " + path)
            {
                case "POST signin": return SignIn(json);
                case "POST presignin": return PreSignIn(json);
                case "GET accounts/me": return Describe(Me(session));
                case "POST accounts/me":
                    Account me = Me(session);
                    me.trackingId = (string)json["trackingId"] ?? me.trackingId;
                    return Describe(me);
                case "POST accounts/me/bindings": return Bind(Me(session), json);
                case "POST accounts/me/bindings/unbind": return Unbind(Me(session), json);
                case "POST accounts/me/link": return Link(Me(session), json);
                case "POST logout":
                    Me(session);
                    sessions.Remove(session);
                    return new { };
            }
            throw new Error(1001, "no such call: " + method + " " + path, 404);
        }

        Account Me(string session)
        {
            if (session == null || !sessions.TryGetValue(session, out var s)) throw new Error(1002, "session not valid", 401);
            return accounts[s.userId];
        }

        static object Describe(Account a)
        {
            return new { userId = a.userId, trackingId = a.trackingId, auths = a.auths.Select(x => new { type = x.type, id = x.id }) };
        }

        string NewCode(int length, string letters)
        {
            return new string(Enumerable.Range(0, length).Select(_ => letters[random.Next(letters.Length)]).ToArray());
        }

        string NewTransferToken(string userId)
        {
            string token = NewCode(32, "abcdef0123456789");
            transferTokens[token] = userId;
            return token;
        }

        /// <summary>The auth's (type, id) once its token is good for it.</summary>
        (string type, string id) CheckAuth(JToken auth, string deviceId)
        {
            string type = (string)auth?["type"], id = (string)auth?["id"], token = (string)auth?["token"], provider = (string)auth?["provider"];
            if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(id)) throw new Error(1001, "auth needs a type and an id");
            bool good = Verifiers.TryGetValue(type, out var verify) ? verify(id, token, provider)
                : !string.IsNullOrEmpty(token) && (type != "device" || id == deviceId);
            if (!good) throw new Error(1003, "auth not valid");
            return (type, id);
        }

        Account Owner((string type, string id) auth)
        {
            return accounts.Values.FirstOrDefault(a => a.auths.Contains(auth));
        }

        object SignIn(JObject json)
        {
            string deviceId = (string)json["deviceId"];
            if (string.IsNullOrEmpty(deviceId)) throw new Error(1001, "no deviceId");
            Account account;
            if (json["transtoken"] != null)
            {
                string token = (string)json["transtoken"];
                if (token == null || !transferTokens.TryGetValue(token, out string userId)) throw new Error(1005, "transfer token not valid");
                transferTokens.Remove(token);
                account = accounts[userId];
            }
            else
            {
                var auth = CheckAuth(json["auth"], deviceId);
                account = Owner(auth);
                if (account == null)
                {
                    account = new Account { userId = NewCode(10, "0123456789") };
                    account.auths.Add(auth);
                    accounts[account.userId] = account;
                }
            }
            // One account at a time on a device: its other sessions end.
            foreach (string old in sessions.Where(s => s.Value.deviceId == deviceId).Select(s => s.Key).ToList()) sessions.Remove(old);
            string session = NewCode(40, "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789");
            sessions[session] = (account.userId, deviceId);
            return new { sessionKey = session, userId = account.userId };
        }

        object PreSignIn(JObject json)
        {
            Account account = Owner(CheckAuth(json["auth"], (string)json["deviceId"]));
            if (account == null) return new { };
            return new { userId = account.userId, transfer = NewTransferToken(account.userId) };
        }

        object Bind(Account me, JObject json)
        {
            bool wantTransfer = json["transtoken"]?.Type == JTokenType.Boolean && (bool)json["transtoken"];
            if (json["auth"] == null || json["auth"].Type == JTokenType.Null)
            {
                if (!wantTransfer) throw new Error(1001, "nothing to bind");
                return new { transfer = NewTransferToken(me.userId) };
            }
            var auth = CheckAuth(json["auth"], null);
            Account owner = Owner(auth);
            if (owner == me) throw new Error(1012, "bound to this account");
            if (owner != null) throw new Error(1011, "bound to another account");
            me.auths.Add(auth);
            return new { auth = new { type = auth.type, id = auth.id, transfer = wantTransfer ? NewTransferToken(me.userId) : null } };
        }

        /// <summary>Unbinds an auth; with a transfer token, moves this account's auths of that type to the token's account.</summary>
        object Unbind(Account me, JObject json)
        {
            string type = (string)json["auth"]?["type"], id = (string)json["auth"]?["id"];
            string token = (string)json["transtoken"];
            if (token == null)
            {
                if (!me.auths.Remove((type, id))) throw new Error(1013, "not bound");
                return new { };
            }
            if (!transferTokens.TryGetValue(token, out string target)) throw new Error(1005, "transfer token not valid");
            if (id != me.userId) throw new Error(1001, "not this account");
            var moving = me.auths.Where(a => a.type == type).ToList();
            if (moving.Count == 0) throw new Error(1013, "not bound");
            transferTokens.Remove(token);
            foreach (var a in moving) { me.auths.Remove(a); accounts[target].auths.Add(a); }
            return new { };
        }

        object Link(Account me, JObject json)
        {
            switch ((string)json["action"])
            {
                case "create":
                    string code = NewCode(8, "ABCDEFGHJKLMNPQRSTUVWXYZ23456789");
                    linkCodes[code] = me.userId;
                    return new { linkcode = code };
                case "apply":
                    string linkcode = (string)json["linkcode"];
                    if (linkcode == null || !linkCodes.TryGetValue(linkcode, out string userId)) throw new Error(1004, "link code not valid");
                    linkCodes.Remove(linkcode);
                    return new { transfer = NewTransferToken(userId) };
            }
            throw new Error(1001, "no such link action");
        }
    }
}
