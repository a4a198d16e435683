// Engine stand-in (not Unity API): the host-side entry used only by the example and the tests. It runs
// the frame loop that Unity's player runs: message methods, coroutines, Invoke, OnGUI, end-of-frame
// destroy, scene loads through registered builders, and work handed back to the main thread.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>
        /// Every frame advances game time by exactly this step and runs FixedUpdate exactly once.
        /// In Unity, deltaTime follows real frame time, and FixedUpdate may run zero or several
        /// times in a frame.
        /// </summary>
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static int pending;

        /// <summary>Every line Debug wrote since the last Reset.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        public static string ActiveScene = "";

        /// <summary>Clears every object, scene, setting and log: a fresh player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            Objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            while (mainThread.TryDequeue(out _)) { }
            sceneBuilders.Clear();
            Log.Clear();
            QuitRequested = false;
            ActiveScene = "";
            Time.time = 0f;
            Time.frameCount = 0;
            pending = 0;
            PlayerPrefs.Open(null);
            phone.Clear();
            Input.held.Clear();
        }

        public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }

        /// <summary>Loads a scene: objects not kept across loads are destroyed, then its builder runs.</summary>
        public static void LoadScene(string name, bool additive)
        {
            if (!sceneBuilders.TryGetValue(name, out Action builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            // The unload and the builder both run at once inside this call, unlike Unity's
            // SceneManager.LoadScene, which completes a load in the next frame.
            if (!additive)
            {
                foreach (GameObject go in Objects.ToArray())
                    if (!go.transform.root.gameObject.keepOnLoad) DestroyNow(go);
                ActiveScene = name;
            }
            builder();
        }

        /// <summary>Runs an action on the main thread at the next frame (what other threads hand back).</summary>
        public static void Post(Action action) { mainThread.Enqueue(action); }

        /// <summary>Counts work running outside the frame loop (requests to servers) until it is handed back.</summary>
        public static void BeginWork() { Interlocked.Increment(ref pending); }

        public static void EndWork() { Interlocked.Decrement(ref pending); }

        /// <summary>Steps frames until no work is outside the frame loop and nothing is left to hand back.</summary>
        public static void Settle(float realSeconds = 30f)
        {
            DateTime until = DateTime.UtcNow.AddSeconds(realSeconds);
            Step();
            while ((Volatile.Read(ref pending) > 0 || !mainThread.IsEmpty) && DateTime.UtcNow < until)
            {
                if (mainThread.IsEmpty) Thread.Sleep(2);
                Step();
            }
        }

        /// <summary>Runs frames for this many seconds of game time.</summary>
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            Step(frames);
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Frame()
        {
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            Time.frameCount++;
            while (mainThread.TryDequeue(out Action a)) a();
            foreach (MonoBehaviour mb in Live())
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled) { mb.started = true; CallMessage(mb, "Start"); }
            foreach (MonoBehaviour mb in Live()) if (mb.started && mb.isActiveAndEnabled) CallMessage(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in Live()) if (mb.started && mb.isActiveAndEnabled) CallMessage(mb, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in Live()) if (mb.started && mb.isActiveAndEnabled) CallMessage(mb, "LateUpdate");
            GUI.BeginFrame();
            foreach (MonoBehaviour mb in Live()) if (mb.started && mb.isActiveAndEnabled) CallMessage(mb, "OnGUI");
            GUI.EndFrame();
            RunCoroutines(true);
            foreach (Object obj in toDestroy.ToArray()) { toDestroy.Remove(obj); DestroyNow(obj); }
        }

        /// <summary>The player sends the app to the background and back: every active script gets OnApplicationPause.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Live()) CallMessage(mb, "OnApplicationPause", paused);
        }

        static List<MonoBehaviour> Live()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in Objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            return list;
        }

        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            CallMessage(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) CallMessage(mb, "OnEnable");
        }

        /// <summary>
        /// Deactivation here only stops coroutines, while Unity also sends OnDisable to each script
        /// that goes inactive.
        /// </summary>
        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (!mb.gameObject.activeInHierarchy && nowActive) continue;
                if (nowActive) { if (!mb.awoken) Awaken(mb); else if (mb.enabled) CallMessage(mb, "OnEnable"); }
                else StopCoroutines(mb);
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a Unity message method (Awake, Start, Update, OnGUI...) if the script declares one.</summary>
        internal static void CallMessage(MonoBehaviour mb, string name, params object[] args)
        {
            if (!messageCache.TryGetValue((mb.GetType(), name), out MethodInfo m))
            {
                for (Type t = mb.GetType(); t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null,
                        args.Select(a => a.GetType()).ToArray(), null);
                messageCache[(mb.GetType(), name)] = m;
            }
            if (m == null) return;
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + "\n" + e.InnerException.StackTrace);
            }
        }

        internal static void ScheduleDestroy(Object obj) { toDestroy.Add(obj); }

        /// <summary>
        /// Objects are removed here without OnDisable or OnDestroy, which Unity sends to the
        /// scripts it destroys.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Transform t = go.transform;
                foreach (Transform child in t.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.Skip(1).ToArray()) DestroyNow(c);
                t.destroyed = go.destroyed = true;
                t.parent?.children.Remove(t);
                Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                    CancelInvoke(mb, null);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            if (Advance(co)) coroutines.Add(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner) co.stopped = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.stopped || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if ((co.waitingOn is WaitForEndOfFrame) != endOfFrame) continue;
                if (co.frame == Time.frameCount && !endOfFrame) continue;
                if (!Ready(co.waitingOn)) continue;
                if (!Advance(co)) Finish(co);
            }
        }

        static void Finish(Coroutine co)
        {
            coroutines.Remove(co);
        }

        static bool Ready(object wait)
        {
            switch (wait)
            {
                case float until: return Time.time >= until - 0.0001f;
                // Any other yield resumes in the next frame here, including WaitForFixedUpdate, a
                // nested IEnumerator and a Coroutine. A yielded IEnumerator is never run. Unity
                // instead waits for the fixed step or for the nested routine to finish.
                default: return true;
            }
        }

        /// <summary>Runs the coroutine to its next yield; false once it has ended.</summary>
        static bool Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
                more = false;
            }
            if (!more) return false;
            object y = co.routine.Current;
            co.frame = Time.frameCount;
            co.waitingOn = y is WaitForSeconds w ? (object)(Time.time + w.seconds) : y;
            return true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add((owner, method, Time.time + time));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.at > Time.time + 0.0001f || !invokes.Remove(i)) continue;
                if (i.owner.destroyed) continue;
                MethodInfo m = null;
                for (Type t = i.owner.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(i.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else m.Invoke(i.owner, null);
            }
        }
    }
}
