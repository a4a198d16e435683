// Engine stand-in (not Unity): the UI components (text, image, button) and UnityEvent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public abstract partial class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public partial class Text : Graphic
    {
        public string text = "";
    }

    public partial class Image : Graphic { }

    public partial class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Clicks the active UI button on the object of this name; false when there is none to click.</summary>
        public static bool Click(string objectName)
        {
            UI.Button button = Objects.Where(go => go.name == objectName && go.activeInHierarchy)
                .Select(go => go.GetComponent<UI.Button>()).FirstOrDefault(b => b != null && b.enabled);
            if (button == null || !button.interactable) return false;
            button.onClick.Invoke();
            Step();
            return true;
        }
    }
}
