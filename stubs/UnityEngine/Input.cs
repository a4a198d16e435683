// Engine stand-in (not Unity): Input with touches and keys, which the host injects (Host.Touch,
// Host.SetKey) as the player's fingers and keyboard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Ended }

    public enum KeyCode { A, D, S, W, UpArrow, DownArrow, RightArrow, LeftArrow }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        internal static Touch touch;
        internal static int touchFrame = -1;
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        /// <summary>1 on the frame the host gave a touch for, else 0.</summary>
        public static int touchCount { get { return touchFrame == Time.frameCount ? 1 : 0; } }

        public static Touch GetTouch(int index) { return touch; }

        public static bool anyKey { get { return held.Count > 0; } }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
    }

    public static partial class Host
    {
        static Vector2 lastTouch;

        /// <summary>The one finger's touch for the next frame; its delta is taken from the last touch.</summary>
        public static void Touch(TouchPhase phase, Vector2 position)
        {
            Vector2 delta = phase == TouchPhase.Began ? Vector2.zero : position - lastTouch;
            lastTouch = position;
            Input.touch = new Touch { phase = phase, position = position, deltaPosition = delta };
            Input.touchFrame = Time.frameCount + 1;
        }

        /// <summary>Holds a key down from the next frame, or lets it go.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) Input.held.Add(key);
            else Input.held.Remove(key);
        }
    }
}
