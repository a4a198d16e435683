// Scene "login": the sign-in sample screen (LoginSampleV2), with the account server stand-in on
// 127.0.0.1 (the LoginManager's accounturl setting points at it) and the phone answering as YSDK.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Phone;
using PELTARO;
using Services;
using UnityEngine;

namespace Example
{
    public class LoginScene : Scene
    {
        public override string Name { get { return "login"; } }

        public override void Build()
        {
            // The phone and the account URL are set up before the screen component is created, so
            // both are already in place when that component is added.
            YsdkPhone.Install();
            LoginManager.instance.accounturl = AccountServer.Shared.Url;
            new GameObject("LoginSampleV2").AddComponent<LoginSampleV2>();
        }

        public override string Help
        {
            get
            {
                return "screen         the labels and the SDK button\n" +
                       "set FIELD VAL  set a field of the screen as the inspector does (Transtoken, LinkCode, PhoneId, SMSCode, tokens as JSON)\n" +
                       "pressn N LABEL press the N-th button with that label, spaces around it left out (the second 退出 quits)\n" +
                       "pause | resume send the app to the background / bring it back\n" +
                       "ysdk cancel    the player cancels the next YSDK login on the phone\n" +
                       "account        the game asks LoginManager.GetAccount for the signed-in account\n" +
                       "ysdkbuy ID PRICE NAME | DESC   the game buys an item through YSDKSDKMgr";
            }
        }

        public override bool Command(string[] words)
        {
            // The words after the command, joined with single spaces. Extra spaces from the input
            // are already gone, because the program splits with RemoveEmptyEntries.
            string rest = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                case "screen":
                    // Keeps every entry that does not start with "[", plus bracketed entries
                    // starting with "[SDK:". For example, "[退出]" is left out and "[SDK:x]" is
                    // printed.
                    foreach (string s in GUI.Drawn.Where(s => !s.StartsWith("[") || s.StartsWith("[SDK:"))) Console.WriteLine("  " + s);
                    return true;
                case "set":
                    // The field is a public field of LoginSampleV2 found by exact name. The value
                    // is everything after the field name, e.g. "set LinkCode ab 12" sets LinkCode
                    // to "ab 12".
                    LoginSampleV2 screen = UnityEngine.Object.FindObjectOfType<LoginSampleV2>();
                    string value = string.Join(" ", words.Skip(2));
                    FieldInfo field = typeof(LoginSampleV2).GetField(words[1]);
                    if (field == null) { Console.WriteLine("no field " + words[1]); return true; }
                    // A Hashtable field gets the value parsed as JSON. Every other field gets the
                    // raw string, so a field of any other type makes SetValue throw.
                    field.SetValue(screen, field.FieldType == typeof(Hashtable) ? JsonConvert.DeserializeObject<Hashtable>(value) : (object)value);
                    // tokenStr is also set to the same text, so the string form matches the parsed
                    // table.
                    if (field.Name == "tokens") screen.tokenStr = value;
                    return true;
                case "pressn":
                    string typed = string.Join(" ", words.Skip(2));
                    // Looks for a drawn bracketed entry whose inner text, once trimmed, equals
                    // what was typed, and uses that inner text untrimmed. For example, typing 退出
                    // matches "[ 退出 ]" and presses " 退出 ". With no match, the typed text is used
                    // unchanged.
                    string label = GUI.Drawn.Where(d => d.StartsWith("[") && d.Substring(1, d.Length - 2).Trim() == typed)
                        .Select(d => d.Substring(1, d.Length - 2)).FirstOrDefault() ?? typed;
                    // words[1] picks which of the equally labelled buttons to press. A non-number
                    // there makes int.Parse throw.
                    if (!Host.PressGui(label, int.Parse(words[1]))) Console.WriteLine("no button \"" + label + "\" " + words[1] + " on screen");
                    return true;
                case "pause":
                case "resume":
                    Host.Pause(words[0] == "pause");
                    return true;
                case "ysdk":
                    // Only "ysdk cancel" is handled. Any other tail returns false, which gives the
                    // unknown-command message.
                    if (rest != "cancel") return false;
                    YsdkPhone.CancelNextLogin = true;
                    return true;
                case "account":
                    // Passes null as the first argument, then prints the result code and the data
                    // serialized as JSON.
                    LoginManager.instance.GetAccount(null, (code, data) => Console.WriteLine("GetAccount: " + code + " " + JsonConvert.SerializeObject(data)));
                    return true;
                case "ysdkbuy":
                    // Text after the price is split at "|": the first part is the name, the
                    // second, if present, the description. For example, "ysdkbuy gem 6 Gems | Ten
                    // gems" gives "Gems " and " Ten gems", keeping the spaces around the bar.
                    string[] text = string.Join(" ", words.Skip(3)).Split('|');
                    YSDKSDKMgr.instance.BuyItem(words[1], int.Parse(words[2]), text[0], text.Length > 1 ? text[1] : "", "1", "", "");
                    // Printed right after BuyItem returns, to show what the phone recorded for
                    // this purchase.
                    Console.WriteLine("phone got: " + string.Join(", ", YsdkPhone.LastPurchase));
                    return true;
            }
            return false;
        }
    }
}
