/*
 * Registers the device's push token with a notification server and reports the outcome through the
 * callback given to Init. The token arrives from native code via _ReceivePushToken; Init registers
 * when a token is already stored, and _ReceivePushToken registers every non-empty token it gets,
 * while results reach _callback only if Init has set one. pushurl supplies the server base
 * address, read from config with a default and swapped between the built-in regional addresses by
 * the DNS check. Unregister posts the same token to a removal path, and UnpackPushMessage pulls
 * the alert text out of a raw push payload.
 */
using System;
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace PELTARO
{
    [System.Serializable, Beebyte.Obfuscator.Skip]
    public class NotificationSDKInfo : BaseSDKInfo<NotificationSDKEnum>
    {
        public NotificationSDKInfo(NotificationSDKEnum sdkenum, bool active = false): base(sdkenum, active)
        {

        }
    }

    [System.Serializable]
    public class DummyNotificationSDKInfo: NotificationSDKInfo
    {
        public DummyNotificationSDKInfo():base(NotificationSDKEnum.DummyNotificationSDKInfo, false)
        {
            AvailablePlatform = 3;
            AvailableType = 1;
        }
    }

    [CISiOSSDK("UMessageAppController")]
    [PELTAROAndroidSDK("com.peltaro.umeng.notification.UMengNotification", true)]
    [System.Serializable]
    public class UMengNotificationSDKInfo: NotificationSDKInfo
    {
        /// <summary>
        /// Settings filled from serialized data; nothing in this file reads them.
        /// </summary>
        public string AppKey;
        public string Secret;
        public string Channel;

        public UMengNotificationSDKInfo():base(NotificationSDKEnum.UMengNotificationSDKInfo, false)
        {
            AvailablePlatform = 3;
            AvailableType = 1;
        }
    }

    [System.Serializable]
    public class NotificationManager : BaseManager<NotificationManager, NotificationSDKInfo, NotificationSDKEnum>
    {
        /// <summary>
        /// An empty config entry falls back to the default address; the DNS result then swaps only
        /// the two built-in addresses, China picking the regional one and Global the default, so a
        /// custom URL from config is returned unchanged.
        /// </summary>
        [BaseManagerGlobalConfig]
        public string pushurl
        {
            get
            {
                string val = config["pushurl"];
                if (string.IsNullOrEmpty(val))
                {
                    val = "https://notify.example";
                }

                if ((DnsChecker.instance.result == DnsLocationDetector.ResultEnum.China) && val == "https://notify.example")
                {
                    val = "https://notify-cn.example:8443";   
                }
                else if ((DnsChecker.instance.result == DnsLocationDetector.ResultEnum.Global) && val == "https://notify-cn.example:8443")
                {
                    val = "https://notify.example";
                }

                return val;
            }
            set
            {
                config["pushurl"] = value;
            }
        }

        public System.Action<NotificationSDKEnum,string> ReceivedRemoteNotificationInApp;

        /// <summary>
        /// Set only by the native token callback; while it is null or empty, Init skips
        /// registration.
        /// </summary>
        string _pushtoken;

        /// <summary>
        /// Kept from Init for the asynchronous registration result and replaced by each Init call.
        /// </summary>
        System.Action<NotificationSDKInfo, ResultEnum, Hashtable> _callback;
        public void Init(System.Action<NotificationSDKInfo, ResultEnum, Hashtable> callback = null)
        {

            _callback = callback;
            base.Init(null, null);

            if (!string.IsNullOrEmpty(_pushtoken))
            {
                _RegToServer();
            }
            else
            {
                // Without a token, Init reports Ok at once instead of waiting for registration.
                if (_callback != null)
                {
                    _callback(GetSDKInfo(NotificationSDKEnum.UMengNotificationSDKInfo), ResultEnum.Ok, null);
                }
            }
        }

        public void Unregister()
        {
            _UnRegFromServer();
        }

        void _RegToServer()
        {
            try
            {
                // The body is a one-field JSON object built by concatenation, e.g. token abc gives
                // {"DeviceToken":"abc"}.
                string reg_json = "{\"DeviceToken\":\"" + _pushtoken + "\"}";

                Debug.Log("_RegToServer:" + reg_json);
                Debug.Log("_RegToServer:" + pushurl);

                PELTAROHttpRequest.MakePELTARORequest("PushRegToServer", "POST", pushurl + "/pushmessage/register", reg_json, null, 30, (result, response) =>
                {
                    try
                    {
                        Debug.Log("PushNotification Manager->Register:" + response.Text);
                        // Success needs status 200 and a body exactly equal to the JSON true
                        // result; any other body, even the same JSON with spaces, counts as
                        // failure.
                        if (response.status == 200 && response.Text == "{\"result\":true}")
                        {
                            if (_callback != null)
                            {
                                _callback(GetSDKInfo(NotificationSDKEnum.UMengNotificationSDKInfo), ResultEnum.Ok, null);
                            }
                        }
                        else
                        {
                            if (_callback != null)
                            {
                                _callback(GetSDKInfo(NotificationSDKEnum.UMengNotificationSDKInfo), ResultEnum.Failed, null);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // An exception while reading the response, such as a null response, is
                        // reported as failure instead of escaping the callback.
                        if (_callback != null)
                        {
                            _callback(GetSDKInfo(NotificationSDKEnum.UMengNotificationSDKInfo), ResultEnum.Failed, null);
                        }
                    }
                });
            }
            catch (Exception)
            {
                // Exceptions thrown while sending the request are reported as failure the same
                // way.
                if(_callback != null)
                {
                    _callback(GetSDKInfo(NotificationSDKEnum.UMengNotificationSDKInfo), ResultEnum.Failed, null);
                }
            }
        }

        void _UnRegFromServer()
        {
            string reg_json = "{\"DeviceToken\":\"" + _pushtoken + "\"}";

            // Removal only logs the reply and never informs _callback; the null check keeps a
            // missing response from throwing.
            PELTAROHttpRequest.MakePELTARORequest("PushUnRegFromServer", "POST", pushurl + "/pushmessage/remove", reg_json, null, 30, (result, response) =>
            {
                if (response != null)
                    Debug.Log("PushNotification Manager->Register:" + response.Text);

            });
        }

        /// <summary>
        /// Called from native code with the device push token; each non-empty token is registered
        /// at once, and an empty one only replaces the stored value.
        /// </summary>
        [Beebyte.Obfuscator.SkipRename]
        [PELTARONativeCallback]
        void _ReceivePushToken(string pushtoken)
        {
            _pushtoken = pushtoken;

            if (!string.IsNullOrEmpty(_pushtoken))
            {
                _RegToServer();
            }
        }


        /// <summary>
        /// Returns the aps.alert string of a push payload; invalid JSON, a missing aps object or an
        /// object-valued alert yield an empty string, while an aps object without alert yields
        /// null.
        /// </summary>
        public string UnpackPushMessage(string originpushstring)
        {
            try
            {
                JObject json = JObject.Parse(originpushstring);
                return (string)json["aps"]["alert"];
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }


        #region Dummy
        /// <summary>
        /// Reports Ok with the dummy SDK info to the callback it is given and does nothing else.
        /// </summary>
        void Init_DummyNotificationSDKInfo(Hashtable args, System.Action<NotificationSDKInfo, ResultEnum, Hashtable> callback)
        {
            if (callback != null)
            {
                callback(GetSDKInfo(NotificationSDKEnum.DummyNotificationSDKInfo), ResultEnum.Ok, null);
            }
        }
        #endregion

        #region UMengNotificationSDK
        void Init_UMengNotificationSDKInfo(Hashtable args, System.Action<NotificationSDKInfo, ResultEnum, Hashtable> callback)
        {
        }
        #endregion
    }
}
