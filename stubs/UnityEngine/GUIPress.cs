// Engine stand-in (not Unity API): pressing one of several OnGUI buttons that read the same.
namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Presses the n-th (from 1) OnGUI button with this label in the next frame.</summary>
        public static bool PressGui(string label, int occurrence)
        {
            GUI.pressSkip = occurrence - 1;
            bool found = PressGui(label);
            GUI.pressSkip = 0;
            return found;
        }
    }
}
