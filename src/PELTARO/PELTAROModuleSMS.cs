/*
 * Static metadata for the SMS module in the same shape as the notification module: name, GitPath
 * strings, project ids, and a Version field whose attributes record one note per release, the last
 * matching the field's value.
 */
using System;

namespace PELTARO
{
    class PELTAROModuleSMS
    {
        public static readonly string ModuleName = "SMS";
        public static readonly string GitPath = "PELTARO_SMSManager";
        public static readonly string GitPathSDK = "PELTARO_SMSManagerSDKs";
        public static readonly int ProjectId = 73;
        public static readonly int ProjectIdSDK = 74;

        [Version("0.5.0", 20171116, "no description")]
        [Version("0.5.1", 20171127, "Change http request to PELTAROHttpRequest class")]
        [Version("0.5.2", 20180104, "Rearrange SMS country codes")]
        [Version("0.6.0", 20180108, "0.6.0 Releae, Login and IAP online game support.")]
        [Version("0.6.9", 20180208, "Add frequency check.", new string[] {
            "Return code enhancement."
        })]
        public static readonly string Version = "0.6.9";
    }
}
