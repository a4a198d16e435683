// Engine stand-in (not Unity): the built-in components the scripts use (camera, animator, audio clip)
// and the engine's attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class Camera : Behaviour { }

    public sealed class AudioClip : Object { }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
    }

    /// <summary>Holds its controller's parameter list (set by the scene) and records the triggers set.</summary>
    public partial class Animator : Behaviour
    {
        public AnimatorControllerParameter[] parameters { get; set; } = new AnimatorControllerParameter[0];
        public int parameterCount { get { return parameters.Length; } }

        /// <summary>Every trigger set, in order (the stand-in's record of what the animation received).</summary>
        public readonly List<string> triggersSet = new List<string>();

        public void SetParameters(params string[] triggerNames)
        {
            parameters = triggerNames.Select(n => new AnimatorControllerParameter { name = n }).ToArray();
        }

        public void SetTrigger(string name) { triggersSet.Add(name); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }
}
