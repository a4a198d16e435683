// Engine stand-in (not Unity API): the player sends the app to the background and back, and every
// active script gets OnApplicationPause(paused).
namespace UnityEngine
{
    public static partial class Host
    {
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Live()) CallMessage(mb, "OnApplicationPause", paused);
        }
    }
}
