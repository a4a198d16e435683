// Engine stand-in (not Unity): the Android bridge. There is no phone here: each call to a Java class
// goes to a handler that the phone stand-in (or a test) registers for "class.method"; a call with no
// handler is logged and answers the default value.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        public readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) { Host.CallPhone(className, methodName, args); }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)(Host.CallPhone(className, methodName, args) ?? default(ReturnType));
        }

        public void CallStatic(string methodName, params object[] args) { Host.CallPhone(className, methodName, args); }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)(Host.CallPhone(className, methodName, args) ?? default(ReturnType));
        }

        /// <summary>A static field of the Java class, as an object of the class the phone names for it.</summary>
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return (FieldType)Host.CallPhone(className, fieldName, new object[0]);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static partial class Host
    {
        static readonly Dictionary<string, Func<object[], object>> phone = new Dictionary<string, Func<object[], object>>();

        /// <summary>Answers calls to the Java method "class.method" (a runnable passed to a call is run by the caller's handler).</summary>
        public static void OnPhone(string classAndMethod, Func<object[], object> handler) { phone[classAndMethod] = handler; }

        /// <summary>The phone calls a method of the named object at the next frame, as UnitySendMessage does.</summary>
        public static void UnitySendMessage(string objectName, string method, string message)
        {
            Post(() =>
            {
                GameObject receiver = GameObject.Find(objectName);
                if (receiver == null) Debug.Log("[phone] no " + objectName + " for " + method);
                else receiver.SendMessage(method, message);
            });
        }

        internal static object CallPhone(string className, string method, object[] args)
        {
            if (phone.TryGetValue(className + "." + method, out Func<object[], object> handler)) return handler(args);
            if (method == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable run) { run(); return null; }
            Debug.Log("[phone] no answer for " + className + "." + method);
            return null;
        }
    }
}
