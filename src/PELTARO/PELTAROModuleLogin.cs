/*
 * Static metadata for the login module: a module name, two repository path names, two numeric
 * project ids and the current version string. The stacked VersionAttribute entries on Version form
 * a changelog. Each entry gives a version, a number, a one-line summary and an array of further
 * notes. The last entry carries the same string as Version.
 */
using Newtonsoft.Json;

using System;

namespace PELTARO
{
    public class PELTAROModuleLogin
    {
        /// <summary>
        /// All members are static readonly, so their values are fixed when the type initializes and
        /// the class needs no instance.
        /// </summary>
        public static readonly string ModuleName = "Login";

        /// <summary>
        /// GitPath and GitPathSDK pair with ProjectId and ProjectIdSDK by suffix: one pair for the
        /// manager itself and one for its SDKs.
        /// </summary>
        public static readonly string GitPath = "PELTARO_LoginManager";
        public static readonly string GitPathSDK = "PELTARO_LoginManagerSDKs";
        public static readonly int ProjectId = 37;
        public static readonly int ProjectIdSDK = 31;
        /// <summary>
        /// Entries run oldest first. The notes array may be empty, as it is for several entries,
        /// but it is always supplied.
        /// </summary>
        [VersionAttribute("0.5.0", 20171114, "first version", new string[] { }
        )]
        [VersionAttribute("0.5.1", 20171117, "- Update Editor Test Tool.", new string[] {
        "- Migrate ClientAPI UnityWebRequest to PELTAROHttpRequest.",
        "- Adjust PELTARO_Frameworks menu order"
        }
        )]
        [VersionAttribute("0.5.2", 20171205, "-Make PELTARO_Frameworks menu order right", new string[] { }
        )]
        [VersionAttribute("0.6.0", 20180108, "Add XiaoMi LoginSDK", new string[] {
        "Add OppoOL LoginSDK"
        }
        )]
        [VersionAttribute("0.6.1", 20180111, "Add YSDK LoginSDK", new string[] {
        "Add HuaWei LoginSDK",
        "Add UCOL LoginSDK",
        "Add XiaoMi LoginSDK",
        "Add Oppo LoginSDK"
        }
        )]
        [VersionAttribute("0.6.2", 20180119, "Add WeChat OpenAPI Login", new string[] {
        "Fix XiaoMi account switch issue."
        }
        )]
        [VersionAttribute("0.6.3", 20180123, "Fix Huawei account session verification.", new string[] { }
        )]
        [VersionAttribute("0.6.4", 20180130, "Add checkUpgrade to Huawei HMS SDK.", new string[] {
        "Fix WeChat OpenAPI android."
        } )]
        [VersionAttribute("0.6.5", 20180131, "Fix XiaoMi Login user cancel callback.", new string[] { } )]
        [VersionAttribute("0.6.6", 20180132, "Fix bug of LoginManagerSessionCheck refresh account info.", new string[] { 
            "Revemo login event register multiple times."
        } )]
        [VersionAttribute("0.6.7", 20180205, "Fix OppoOL apply to android manifest", new string[] { } )]
        [VersionAttribute("0.6.8", 20180207, "Add report user info support,", new string[] {
            "Add age block support."
        } )]
        [VersionAttribute("0.6.9", 20180208, "SMS Login enhancement.", new string[] { } )]
        [VersionAttribute("0.6.10", 20180209, "Fix wechat login.", new string[] { } )]
        [VersionAttribute("0.6.11", 20180211, "Accounts session check add X-ACSDK-USAGE header,Fix sms manager dependency.", new string[] {
            "Fix facebook Login"
        } )]
        [VersionAttribute("0.6.12",20180227,"Fix LoginManger concurrency.",new string[]{
            "Fix wechat login crash when use cancel authorization."
        })]
        [VersionAttribute("0.6.13",20180302,"Add DNS optimization.",new string[]{})]
        [VersionAttribute("0.6.14",20180306,"Fix wechat login account verify.",new string[]{})]
        [VersionAttribute("0.6.15",20180311,"Add API for wechat install check.",new string[]{})]
        [VersionAttribute("0.6.16",20180319,"Add BiliBili login sdk.",new string[]{})]
        public static readonly string Version = "0.6.16";
    }
}
