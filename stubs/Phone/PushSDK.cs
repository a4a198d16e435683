// Phone stand-in (not the native push SDK): the push SDK's side on the phone. When the phone has its
// push token, it hands it to the game's NotificationManager object by SendMessage, as the native SDK
// does with UnitySendMessage.
using UnityEngine;

namespace Phone
{
    public static class PushSDK
    {
        /// <summary>Delivers the push token to NotificationManager; false when the game has none.</summary>
        public static bool DeliverToken(string token)
        {
            GameObject manager = GameObject.Find("NotificationManager");
            if (manager == null) return false;
            manager.SendMessage("_ReceivePushToken", token);
            return true;
        }
    }
}
