/*
 * Sends the login service's GET and POST requests and turns each reply into an integer result code
 * plus the parsed JSON body. The public HttpGet and HttpPost fill in the stored session. _HttpGet
 * and _HttpPost then build the shared headers, prefix the path with the base URL set by
 * SetAPIconfig, and hand the request to PELTAROHttpRequest.MakePELTARORequest. Each reply goes
 * through ParseRequest, which returns 0 on success or an error code, and the caller's callback
 * receives that code with the parsed Hashtable. The session is kept in a static field, loaded from
 * LoginManager storage when the class is first used and kept in step with that storage by
 * SetSession.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Newtonsoft.Json;
using System.Text;

namespace PELTARO
{
    public static class ClientAPI
    {
        /// <summary>
        /// Sent on every request in the X-ACSDK-VER header.
        /// </summary>
        public static readonly string ACSDK_VERSION = PELTAROModuleLogin.Version;

        private static string API_ID = null;
        private static string API_SIG = null;
        /// <summary>
        /// Session token for the X-API-SESSION header; the static constructor reads it from storage
        /// and SetSession replaces it.
        /// </summary>
        private static string API_SESSION = null;
        /// <summary>
        /// Base URL that every request path is appended to; it stays null until SetAPIconfig runs,
        /// and a null base concatenates as empty, leaving only the bare path.
        /// </summary>
        private static string SERVER_URL = null;

        // Request Header
        private static readonly string X_API_ID = "X-API-ID";
        private static readonly string X_API_SIG = "X-API-SIG";
        private static readonly string X_API_DATE = "X-API-DATE";
        private static readonly string X_API_SESSION = "X-API-SESSION";
        private static readonly string X_ACSDK_VER = "X-ACSDK-VER";
        private static readonly string X_ACSDK_DEVICEID = "X-ACSDK-DEVICEID";

        // Response header
        public static readonly string RSP_CODE = "RSP_CODE";
        public static readonly string RSP_INFO = "RSP_INFO";

        /// <summary>
        /// Restores the session saved by SetSession, using the header name as the storage key, so a
        /// session survives restarts; when nothing is stored the session is the empty string.
        /// </summary>
        static ClientAPI()
        {
            API_SESSION = LoginManager.GetDataString(X_API_SESSION, string.Empty);
        }

        public static string SESSION
        {
            get { return API_SESSION; }
        }

        /// <summary>
        /// Updates the in-memory session and persists it under the same key, returning the previous
        /// value so a caller can put it back later.
        /// </summary>
        public static string SetSession(string session)
        {
            string old = API_SESSION;
            API_SESSION = session;
            LoginManager.SetDataString(X_API_SESSION, session);
            return old;
        }

        /// <summary>
        /// Must run before any request so that SERVER_URL is set; the id and signature are only
        /// stored here.
        /// </summary>
        public static void SetAPIconfig(string id, string sig, string url)
        {
            API_ID = id;
            API_SIG = sig;
            SERVER_URL = url;
        }

        /// <summary>
        /// Uses the stored session when none is passed, so an explicit session applies only to this
        /// one call.
        /// </summary>
        public static void HttpGet(MonoBehaviour obj, string url, string json,
            Action<int, Dictionary<string, string>, Hashtable> callback,
            string session = null, Dictionary<string, string> optionalHeader = null)
        {
            if (string.IsNullOrEmpty(session))
            {
                session = API_SESSION;
            }
            _HttpGet(url, json, callback, session, optionalHeader);
        }

        /// <summary>
        /// Adds the fixed headers first and then the optional ones, skipping any whose name is
        /// already present. Callers can therefore add headers but never replace the date, version,
        /// session or device ID. The request itself is made with an empty body.
        /// </summary>
        public static void _HttpGet(string url, string data, Action<int, Dictionary<string, string>, Hashtable> callback, string session = null, Dictionary<string, string> optionalHeaders = null)
        {
            var headers = new Dictionary<string, string>();
            headers.Add ("Accept", "*/*");
            // Seconds since the Unix epoch, written as a decimal string.
            headers.Add (X_API_DATE, GetUnixTime ().ToString ());
            headers.Add (X_ACSDK_VER, ACSDK_VERSION);
            // An empty session is sent as an empty header value rather than left out.
            headers.Add (X_API_SESSION, string.IsNullOrEmpty(session) ? string.Empty : session);
            headers.Add (X_ACSDK_DEVICEID, PELTARO.LoginManager.instance.DeviceID);
            if (optionalHeaders != null) {
                foreach(KeyValuePair<string, string> kvp in optionalHeaders) {
                    if (headers.ContainsKey(kvp.Key)) {
                        continue;
                    }
                    headers.Add(kvp.Key, kvp.Value);
                }
            }
            // Request ID derived from the path; for example "accounts/me" becomes
            // "LOGIN_accounts_me".
            string reqId = "LOGIN/" + url;
            reqId = reqId.Replace('/', '_');
            var req = PELTAROHttpRequest.MakePELTARORequest(reqId, "GET", SERVER_URL + url, "", headers, 90.0f, (string info, HTTP.Response resp) => {         
                // A null response is reported as 8003, the same code ParseRequest returns for an
                // unparseable error body; the dictionary argument of callback is null on both
                // paths.
                if (resp != null) {
                    Hashtable respHt = null;
                    int code = ParseRequest(resp.status, resp.Text, out respHt);
                    Debug.Log("[ClientAPI] retcode:" + code);
                    callback(code, null, respHt);
                } else {
                    Debug.Log("reqinfo:" + info);
                    callback(8003, null, null);
                }
            });
        }

        /// <summary>
        /// Same session fallback as HttpGet, then hands off to _HttpPost.
        /// </summary>
        public static void HttpPost(MonoBehaviour obj, string url, string json,
            Action<int, Dictionary<string, string>, Hashtable> callback, string session = null, Dictionary<string, string> optionalHeader = null)
        {
            if (string.IsNullOrEmpty(session))
            {
                session = API_SESSION;
            }
            _HttpPost(url, json, callback, session, optionalHeader);
        }

        /// <summary>
        /// Same header rules as _HttpGet, but here data is sent as the request body.
        /// </summary>
        public static void _HttpPost(string url, string data, Action<int, Dictionary<string, string>, Hashtable> callback, string session, Dictionary<string, string> optionalHeaders = null)
        {
            Debug.Log(">>>URL:" + SERVER_URL + url);
            // HTTPヘッダを作る
            var headers = new Dictionary<string, string>();
            headers.Add ("Accept", "*/*");
            headers.Add (X_API_DATE, GetUnixTime ().ToString ());
            headers.Add (X_ACSDK_VER, ACSDK_VERSION);
            headers.Add (X_ACSDK_DEVICEID, PELTARO.LoginManager.instance.DeviceID);
            headers.Add (X_API_SESSION, string.IsNullOrEmpty(session) ? string.Empty : session);
            if (optionalHeaders != null) {
                foreach(KeyValuePair<string, string> kvp in optionalHeaders) {
                    if (headers.ContainsKey(kvp.Key)) {
                        continue;
                    }
                    headers.Add(kvp.Key, kvp.Value);
                }
            }            
            // UTF8バイト配列を文字列に戻す
            byte[] u8bytes = Encoding.UTF8.GetBytes(data);
            var str = Encoding.UTF8.GetString(u8bytes);
            string reqId = "LOGIN/" + url;
            reqId = reqId.Replace('/', '_');
            var req = PELTAROHttpRequest.MakePELTARORequest(reqId, "POST", SERVER_URL + url, str, headers, 90.0f, (string info, HTTP.Response resp) => {         
                if (resp != null) {
                    Hashtable respHt = null;
                    int code = ParseRequest(resp.status, resp.Text, out respHt);
                    Debug.Log("[ClientAPI] retcode:" + code);
                    callback(code, null, respHt);
                } else {
                    Debug.Log("reqinfo:" + info);
                    callback(8003, null, null);
                }
            });
        }

        // Unixタイムスタンプ作成
        public static int GetUnixTime()
        {
            // Whole seconds between now and 1970-01-01 UTC, truncated toward zero; for example,
            // 100.7 seconds after the epoch gives 100.
            return (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// Returns 0 only when the status is 200 and the body has no "error" key. callbackData
        /// always receives the first parse result, even when that parse failed, so a 200 with an
        /// empty or non-JSON body yields 0 with null data.
        /// </summary>
        public static int ParseRequest(long code, string ret, out Hashtable callbackData)
        {
            Hashtable ht = null;

            // データパース
            try
            {
                ht = JsonConvert.DeserializeObject<Hashtable>(ret);
            }
            catch
            {
                ht = null;
            }

            // リクエスト種別は200以外が帰ってきたら赤エラー
            if (code != 200 || (code == 200 && ht != null && ht.ContainsKey("error")))
            {
                callbackData = ht;

                // パース失敗
                if (ht == null)
                {
                    // A non-200 status whose body could not be parsed.
                    return 8003;
                }
                if (!ht.ContainsKey("error"))
                {
                    // The body parsed, but it has no "error" key to explain the non-200 status.
                    return 8005;
                }

                // errorデータのパース
                string retS = ht["error"].ToString();
                Hashtable errr = null;
                // データパース
                try
                {
                    // The "error" value is turned back into text with ToString and parsed as its
                    // own object. If the "code" key is missing, the indexer returns null and
                    // ToString throws; the catch below then also returns 8005.
                    errr = JsonConvert.DeserializeObject<Hashtable>(retS);
                    if (errr == null || string.IsNullOrEmpty(errr["code"].ToString()))
                    {
                        return 8005;
                    }
                }
                catch (Exception e)
                {
                    errr = null;
                    return 8005;
                }

                // 狭義のエラー発生
                RetErr err = new RetErr(int.Parse(errr["code"].ToString()));
                Debug.Log("[ClientAPI] code:" + err.Code + " " + err.Msg);
                return err.Code;
            }
            callbackData = ht;
            return 0;
        }

        /// <summary>
        /// Download handler that collects received bytes in a list, decodes them as UTF-8 in
        /// GetText, and raises onFinished after the base completion step.
        /// </summary>
        private class CastleDownloadHandler : DownloadHandlerScript
        {
            public delegate void Finished();
            public event Finished onFinished;

            private string content = string.Empty;
            private int m_receivedDataLength;
            private List<byte> m_receivedData = new List<byte>();
            
            public CastleDownloadHandler() : base()
            {
            }

            protected override void CompleteContent()
            {
                base.CompleteContent();
                if (null != onFinished)
                {
                    onFinished();
                }
            }

            protected override void ReceiveContentLength(int contentLength)
            {
                m_receivedDataLength = contentLength;
            }

            /// <summary>
            /// Returning true tells Unity to keep delivering further chunks.
            /// </summary>
            protected override bool ReceiveData(byte[] data, int dataLength)
            {
                m_receivedData.AddRange(data);
                return true;
            }

            protected override string GetText()
            {
                return System.Text.Encoding.UTF8.GetString(m_receivedData.ToArray());
            }
        }
    }
}
