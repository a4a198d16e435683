// Scene "notification": the push-server stand-in, NotificationManager's pushurl set to it, and the
// NotificationTest screen, whose Start inits the manager.
using System;
using PELTARO;
using Services;
using UnityEngine;

namespace Example
{
    public class NotificationScene : Scene
    {
        public override string Name { get { return "notification"; } }

        public override string Help
        {
            get
            {
                return "init           NotificationManager.Init again, with a callback that prints its results\n" +
                    "token T        the phone delivers push token T (registered at the push server)\n" +
                    "unregister     NotificationManager.Unregister\n" +
                    "unpack TEXT    NotificationManager.UnpackPushMessage(TEXT)";
            }
        }

        /// <summary>The push-server stand-in of the scene's last build.</summary>
        public static PushServer Push;

        public override void Build()
        {
            // A rebuild disposes the earlier push server before making the one the commands and
            // the pushurl will use.
            if (Push != null) Push.Dispose();
            Push = new PushServer();
            NotificationManager.instance.pushurl = Push.Url;
            new GameObject("NotificationTest", typeof(NotificationTest));
        }

        public override bool Command(string[] words)
        {
            // For a single word, the count is 0 and rest is the empty string.
            string rest = string.Join(" ", words, 1, words.Length - 1);
            switch (words[0])
            {
                case "init":
                    // A null info prints "no SDK" in place of an SDK name.
                    NotificationManager.instance.Init((info, result, args) => Console.WriteLine("callback: " + (info == null ? "no SDK" : info.Name) + " " + result));
                    break;
                case "token":
                    // A false result from DeliverToken prints "no NotificationManager" and sends
                    // nothing.
                    if (!Phone.PushSDK.DeliverToken(rest)) Console.WriteLine("no NotificationManager");
                    break;
                case "unregister":
                    NotificationManager.instance.Unregister();
                    break;
                case "unpack":
                    Console.WriteLine("alert: \"" + NotificationManager.instance.UnpackPushMessage(rest) + "\"");
                    // Returns at once, so unpack skips the settle and the token listing below.
                    return true;
                default:
                    return false;
            }
            // After init, token and unregister, the host settles first. The server's token list is
            // then printed, so it reflects what the command caused.
            Host.Settle();
            Console.WriteLine("push server tokens: [" + string.Join(", ", Push.Tokens) + "]");
            return true;
        }
    }
}
