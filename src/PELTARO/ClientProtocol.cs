/*
 * Wraps each account endpoint of the login service as a method. Each method builds a JSON body
 * from a Hashtable, sends it through ClientAPI, and turns the parsed reply into the small result
 * its callback expects. Callbacks receive the result code first, with 0 meaning success, and
 * result data is supplied on the success path. Requests use the session stored in ClientAPI unless
 * the method takes an explicit session and passes it on. The component is a lazily created
 * singleton on a GameObject that is kept across scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System.Linq;

namespace PELTARO
{
    public class ClientProtocol : MonoBehaviour
    {
        /// <summary>
        /// Backing field for Instance; it is set the first time Instance is read.
        /// </summary>
        private static ClientProtocol mInstance;
        
        public static ClientProtocol Instance
        {
            get
            {
                // Creates the host GameObject on first access and marks it to survive scene loads;
                // later reads return the same component.
                if (mInstance == null)
                {
                    GameObject obj = new GameObject("ClientProtocol");
                    DontDestroyOnLoad(obj);
                    mInstance = obj.AddComponent<ClientProtocol>();                    
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Signs in with a provider credential and returns the server's session key in the
        /// "sessionKey" entry. The key is not stored in ClientAPI, so making it the session for
        /// later requests is left to the caller, for example through ClientAPI.SetSession. A fresh
        /// tracking ID is generated on each call.
        /// </summary>
        public void API_Signin(string type, string deviceId, string id, string token, Action<int, Dictionary<string, string>> cb, string session = null, string provider = null)
        {
            //jsonpostする
            var ht = new Hashtable();
            ht.Add("deviceId", deviceId);
            ht.Add("trackingId", TrackingID.CreateNewTrackingID());
            // For "wechat" the token goes in a top-level "transtoken" and no auth object is sent.
            // Every other type sends an auth object with type, id, an optional provider and token,
            // for example
            // {"deviceId":...,"trackingId":...,"auth":{"type":...,"id":...,"token":...}}.
            if (type == "wechat") {
                ht.Add("transtoken", token);
            } else {
                var auth = new Hashtable();
                auth.Add("type", type);
                auth.Add("id", id);
                if (!string.IsNullOrEmpty(provider))
                {
                    auth.Add("provider", provider);
                }
                auth.Add("token", token);
                ht.Add("auth", auth);
            }

            string msg = JsonConvert.SerializeObject(ht);
            Debug.Log("signin post:" + type);
            ClientAPI.HttpPost(this, "signin", msg, (int code, Dictionary<string , string > info, Hashtable ret) => 
            {
                Hashtable respHt = ret;
                Dictionary<string, string> retinfo = new Dictionary<string, string>();
                Debug.Log("signin>>>>>>>>" + code);
                // api_responseに通知する
                if (code == 0)
                {
                    // The key is read with as string, so a reply without a string "sessionKey"
                    // puts a null value in the dictionary.
                    string sessionKey = respHt ["sessionKey"] as string;
                    retinfo.Add("sessionKey", sessionKey);

                    cb(0, retinfo);
                }
                else
                {
                    cb(code, null);
                }
             }, session);
        }

        /// <summary>
        /// Signs in with a transfer code instead of a provider credential, using the stored
        /// session, and returns the new session key in the same way as API_Signin.
        /// </summary>
        public void API_SigninTranscode(string deviceId, string transCode, Action<int, Dictionary<string, string>> cb)
        {
            var ht = new Hashtable();
            ht.Add("deviceId", deviceId);
            ht.Add("trackingId", TrackingID.CreateNewTrackingID());
            ht.Add("transtoken", transCode);

            string msg = JsonConvert.SerializeObject(ht);
            ClientAPI.HttpPost(this, "signin", msg, (int code, Dictionary<string, string> info, Hashtable ret) =>
            {
                if (code == 0)
                {
                    Hashtable respHt = ret;
                    string sessionKey = respHt["sessionKey"] as string;
                    Debug.Log("session key:" + sessionKey);
                    cb(0, new Dictionary<string, string>() { { "sessionKey", sessionKey } });
                }
                else
                {
                    cb(code, null);
                }
            });
        }

        /// <summary>
        /// Posts the same auth body as a non-wechat API_Signin, but to "presignin". On success each
        /// result entry is added only when the reply has the matching field, so either entry may be
        /// missing.
        /// </summary>
        internal void API_Presignin(string type, string deviceId, string id, string token, Action<int, Dictionary<string, string>> cb, string session = null, string provider = null)
        {
            //jsonpostする
            var ht = new Hashtable();
            ht.Add("deviceId", deviceId);
            ht.Add("trackingId", TrackingID.CreateNewTrackingID());
            var auth = new Hashtable();
            auth.Add("type", type);
            auth.Add("id", id);
            if (!string.IsNullOrEmpty(provider))
            {
                auth.Add("provider", provider);
            }
            auth.Add("token", token);
            ht.Add("auth", auth);

            string msg = JsonConvert.SerializeObject(ht);
            Debug.Log("presign post:" + type);
            ClientAPI.HttpPost(this, "presignin", msg, (int code, Dictionary<string, string> info, Hashtable ret) => 
            {
                Hashtable respHt = ret;
                Dictionary<string, string> retinfo = new Dictionary<string, string>();
                Debug.Log("presign>>>>>>>>" + code);
                // api_responseに通知する
                if (code == 0)
                {
                    if (respHt.ContainsKey("userId")) {
                        // Keys are renamed: the reply's "userId" becomes "userid", and "transfer"
                        // below becomes "transtoken".
                        retinfo.Add("userid", respHt["userId"].ToString());
                    }
                    if (respHt.ContainsKey("transfer"))
                    {
                        retinfo.Add("transtoken", respHt["transfer"].ToString());
                    }
                    cb(0, retinfo);
                }
                else
                {
                    cb(code, null);
                }
            }, session);
        }

        /// <summary>
        /// Fetches the current account. If the stored login data has no tracking ID yet, it POSTs a
        /// new tracking ID and saves the returned account with SaveAccount. Otherwise it GETs the
        /// account and returns it without saving. A non-empty usage string is sent as an
        /// X-ACSDK-USAGE header.
        /// </summary>
        public void API_GetAccounts(Action<int, string, LoginData> cb, string session = null, string usage = null)
        {
            var ht = new Hashtable();
            if (string.IsNullOrEmpty(LoginManager.instance.GetLoginData ().trackingId))
            {
                // 初回起動時
                ht.Add("trackingId", TrackingID.CreateNewTrackingID());
                string msg = JsonConvert.SerializeObject(ht);
                ClientAPI.HttpPost(this, "accounts/me", msg, (int code, Dictionary<string , string > info, Hashtable ret) =>
                {
                    if (code == 0)
                    {
                        LoginData ld = null;
                        try {
                            // The reply Hashtable is serialized back to JSON and deserialized into
                            // LoginData; any exception here, including one from SaveAccount,
                            // reports 8502 with no data.
                            ld = JsonConvert.DeserializeObject<LoginData>(JsonConvert.SerializeObject (ret));
                            ld.SaveAccount ();
                        } catch (Exception e) {
                            Debug.Log ("parser logindata eror:" + e.Message + " " + e.StackTrace);
                            cb (8502, null, null);
                            return;
                        }

                        // api_responseに通知する
                        cb(code, null, ld);
                    }
                    else
                    {
                        cb(code, null, null);
                    }
                }, session, string.IsNullOrEmpty(usage) ? null : new Dictionary<string, string>() { {"X-ACSDK-USAGE", usage}});
            }
            else
            {
                // 2回目以降の起動時
                string msg = "{}";
                ClientAPI.HttpGet(this, "accounts/me", msg, (int code, Dictionary<string , string > info, Hashtable ret) =>
                {
                    if (code == 0)
                    {
                        LoginData ld = null;
                        try {
                            // Same conversion as in the first-launch branch, but nothing is saved,
                            // so stored login data is not refreshed on this path.
                            ld = JsonConvert.DeserializeObject<LoginData>(JsonConvert.SerializeObject (ret));
                        } catch (Exception e) {
                            Debug.Log ("parser logindata eror:" + e.Message + " " + e.StackTrace);
                            cb (8502, null, null);
                            return;
                        }

                        // api_responseに通知する
                        cb(code, null, ld);
                    }
                    else
                    {

                        cb(code, null, null);
                    }
                }, session, string.IsNullOrEmpty(usage) ? null : new Dictionary<string, string>() { {"X-ACSDK-USAGE", usage}});
            }
        }
        
        /// <summary>
        /// Binds a provider credential to the current account. The auth fields are read from the
        /// reply before the code is checked. With istranstoken set, the result holds "transtoken"
        /// from auth.transfer and the serialized auth when each is present; otherwise it holds only
        /// the serialized auth.
        /// </summary>
        public void API_Bindings(string type, string uid, string token, bool istranstoken, Action<int, Dictionary<string, string>> cb,
            string provider = null)
        {
            var ht = new Hashtable();
            var auth = new Hashtable();
            auth.Add("type", type);
            auth.Add("id", uid);
            if (!string.IsNullOrEmpty(provider))
            {
                auth.Add("provider", provider);
            }
            auth.Add("token", token);
            ht.Add("auth", auth);
            ht.Add("transtoken", istranstoken);
            
            string msg = JsonConvert.SerializeObject(ht);
            ClientAPI.HttpPost(this, "accounts/me/bindings", msg, (int code, Dictionary<string , string> info, Hashtable ret) =>
            {
                Hashtable respHt = ret;
                Hashtable respAuth = null;
                string rtype = string.Empty;
                string rid = string.Empty;
                string transtoken = string.Empty;
                if (respHt != null && respHt.Contains("auth"))
                {
                    respAuth = respHt["auth"] as Hashtable;
                    if (respAuth != null)
                    {
                        rtype = respAuth["type"] as string;
                        rid = respAuth["id"] as string;
                        // transtoken starts as empty but becomes null when the reply's auth has no
                        // string "transfer", which is why the check below tests for null.
                        transtoken = respAuth["transfer"] as string;
                    }
                }
                // api_responseに通知する
                if (istranstoken)
                {
                    Debug.Log("transtoken:" + transtoken);
                    Dictionary<string, string> retinfo = new Dictionary<string, string>();
                    if (transtoken != null) {
                        retinfo.Add("transtoken", transtoken);
                    }
                    if (respAuth != null) {
                        retinfo.Add("auth", JsonConvert.SerializeObject(respAuth));
                    }
                    if (code == 0)
                    {
                        cb(code, retinfo);
                    }
                    else
                    {
                        cb(code, null);
                    }
                }
                else
                {
                    if (code == 0)
                    {
                        Dictionary<string, string> retinfo = new Dictionary<string, string>();
                        // If the reply had no auth object, SerializeObject(null) stores the text
                        // "null" here.
                        retinfo.Add("auth", JsonConvert.SerializeObject(respAuth));
                        cb(code, retinfo);
                    }
                    else
                    {
                        cb(code, null);
                    }
                }
            });
        }

        /// <summary>
        /// Requests a transfer code for the current account by posting a null auth with transtoken
        /// set to true. The code is read from the top-level "transfer" field and passed as the
        /// third callback argument.
        /// </summary>
        public void API_BindingsTranstoken(Action<int, string, string> cb)
        {
            var ht = new Hashtable();
            ht.Add("auth", null);
            ht.Add("transtoken", true);
            
            string msg = JsonConvert.SerializeObject(ht);
            ClientAPI.HttpPost(this, "accounts/me/bindings", msg, (int code, Dictionary<string, string> info, Hashtable ret) =>
            {
                if (code == 0)
                {
                    try
                    {
                        Hashtable respHt = ret;
                        string transfer = respHt["transfer"] as string;
                        Debug.Log("transfer code:" + transfer);
                        cb(0, null, transfer);
                    }
                    catch(Exception e)
                    {
                        Debug.LogError(e.Message + string.Empty + e.StackTrace);
                        // If reading the response throws, RetCodeMap.UNKNOWN is returned with the
                        // exception message in the third argument.
                        cb(RetCodeMap.UNKNOWN, null, e.Message);
                    }
                }
                else
                {
                    cb(code, null, null);
                }
            });
        }

        /// <summary>
        /// Unbinds a provider from the current account, sending the transfer token only when one is
        /// given. Both branches report only the code and never any data.
        /// </summary>
        public void API_Unbind(string type, string uid, Action<int, Dictionary<string, string>, string> cb, string transtoken = null)
        {
            var ht = new Hashtable();
            ht.Add("auth", new Hashtable(){{"type", type}, { "id", uid}});
            if (!string.IsNullOrEmpty(transtoken))
            {
                ht.Add("transtoken", transtoken);
            }

            string msg = JsonConvert.SerializeObject(ht);
            ClientAPI.HttpPost(this, "accounts/me/bindings/unbind", msg, (int code, Dictionary<string , string> info, Hashtable ret) =>
            {
                // api_responseに通知する
                if (code == 0)
                {
                    cb(code, null, null);
                }
                else
                {
                    cb(code, null, null);
                }
            });
        }

        /// <summary>
        /// Asks the server to create a link code and passes the reply's "linkcode" as the third
        /// callback argument; if reading it throws, RetCodeMap.UNKNOWN is reported with the
        /// exception message.
        /// </summary>
        public void API_Link(Action<int, string, string> cb)
        {
            var ht = new Hashtable();
            ht.Add("action", "create");  

            string msg = JsonConvert.SerializeObject(ht);
            ClientAPI.HttpPost(this, "accounts/me/link", msg, (int code, Dictionary<string, string> info, Hashtable ret) =>
            {
                if (code == 0)
                {
                    try
                    {
                        Hashtable respHt = ret;
                        string linkcode = respHt["linkcode"] as string;
                        cb(0, null, linkcode);
                    }
                    catch(Exception e)
                    {
                        Debug.LogError(e.Message + " " + e.StackTrace);
                        cb(RetCodeMap.UNKNOWN, null, e.Message);
                    }
                }
                else
                {
                    cb(code, null, null);
                }
            });
        }

        /// <summary>
        /// Sends the "apply" action, with the given code, to the same endpoint that API_Link calls
        /// with "create", and passes the reply's "transfer" value as the third callback argument.
        /// </summary>
        public void API_LinkApply(string linkcode, Action<int, string, string> cb)
        {
            var ht = new Hashtable();
            ht.Add("action", "apply");
            ht.Add("linkcode", linkcode);

            string msg = JsonConvert.SerializeObject(ht);
            ClientAPI.HttpPost(this, "accounts/me/link", msg, (int code, Dictionary<string, string> info, Hashtable ret) =>
            {
                if (code == 0)
                {
                    Hashtable respHt = ret;
                    string transcode = respHt["transfer"] as string;

                    cb(0, null, transcode);
                }
                else
                {

                    cb(code, null, null);
                }
            });
        }

        /// <summary>
        /// Posts an empty body to "logout" and only logs the outcome. It takes no callback and
        /// leaves the session stored in ClientAPI unchanged.
        /// </summary>
        public void API_Logout()
        {
            string msg = "{}";
            ClientAPI.HttpPost(this, "logout", msg, (int code, Dictionary<string , string> info, Hashtable ret) =>
            {
				if (code == 0)
                {
                    Debug.Log("logout success");
                }
				else
				{
					Debug.Log("logout error:" + code);
				}
			});
        }

    }
}
