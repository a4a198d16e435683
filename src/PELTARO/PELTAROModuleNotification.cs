/*
 * Holds static metadata for the notification module: its name, the GitPath strings and project ids
 * for the module and its SDK package, and its version. Version attributes on the Version field
 * give one entry per release with a note, and the field's value matches the newest attribute.
 */
using System;

namespace PELTARO
{
    class PELTAROModuleNotification
    {
        public static readonly string ModuleName = "Notification";
        public static readonly string GitPath = "PELTARO_NotificationManager";
        public static readonly string GitPathSDK = "PELTARO_NotificationManagerSDKs";
        public static readonly int ProjectId = 58;
        public static readonly int ProjectIdSDK = 59;

        /// <summary>
        /// Each attribute takes a version string, a number and a note, optionally followed by extra
        /// note lines.
        /// </summary>
        [Version("0.5.0", 20171116, "no description")]
        [Version("0.5.1", 20171127, "Change Init result to OK while the pushurl is null", new string[] {
            "- Change http request to PELTAROHttpRequest class",
            "- Pushurl is only for sending message to a single user in game code."
        })]
        [Version("0.5.2", 20171204, "- Fix UnRegFromServer NullReferenceException")]
        [Version("0.6.0", 20180108, "Add try catch in PELTAROHttpReq callback code.", new string[]
        {
            "0.6.0 Releae, Login and IAP online game support."
        })]
        [Version("0.6.1", 20180206, "- Fix UnRegFromServer NullReferenceException again!")]
        [Version("0.6.2", 20180313, "- Add dual DNS support!")]
        public static readonly string Version = "0.6.2";
    }
}
