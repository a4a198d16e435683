// Scene "ads": the ad framework's library classes at work. An AdPriority built from a mediation
// profile and reset from JSON, picks among a set of available providers, an AdLoader over the YoMob
// (video) or WZAd (interstitial) provider run on the engine's clock, the providers' SDK callbacks
// raising their events, and M_Logger writing them to a Text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTARO;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// An available video network in a pick set whose provider class here is not a video provider the
    /// pickers take (UnityAds, Vungle, Mobvista have no LoadVideo): the SDK's calls, empty.
    /// </summary>
    public class ListedProvider : AdProviderVideo
    {
        /// <summary>
        /// Empty, so a pick that lands on this object has no effect beyond being counted by Pick,
        /// which finds its name by reference.
        /// </summary>
        public void Init() { }
        public void LoadVideo(string placement = null) { }
    }

    /// <summary>Updates the scene's loader each frame, as its owner does, and prints each state change with its time.</summary>
    public class AdLoaderRunner : MonoBehaviour
    {
        /// <summary>
        /// The loader's Update delegate; it stays null until Run is called, and while it is null
        /// Update does nothing.
        /// </summary>
        Action update;
        /// <summary>
        /// Reads the current loader's state each frame, so a change shows up without the loader
        /// raising any event.
        /// </summary>
        Func<M_AdLoadState> state;
        string label;
        /// <summary>
        /// Time.time when Run was called; printed times are offsets from it.
        /// </summary>
        float since;
        /// <summary>
        /// The state printed last; each frame's state is compared to it, so one print is made per
        /// change.
        /// </summary>
        M_AdLoadState shown;

        /// <summary>
        /// Each call replaces the delegates, so this runner drives only the most recent loader and
        /// restarts the time base. It prints the starting state at once.
        /// </summary>
        public void Run(string name, Action loaderUpdate, Func<M_AdLoadState> loaderState)
        {
            label = name;
            update = loaderUpdate;
            state = loaderState;
            since = Time.time;
            Print();
        }

        void Update()
        {
            if (update == null) return;
            // The loader is advanced before its state is read, so a change made by this frame's
            // update is printed in the same frame.
            update();
            if (state() != shown) Print();
        }

        void Print()
        {
            // The state is stored before printing so the next Update compares against what was
            // shown; with Time.time 3.5 and since 1.25 the line reads "t+2.25s YoMob loader: "
            // followed by the state.
            shown = state();
            Console.WriteLine("  t+{0:F2}s {1} loader: {2}", Time.time - since, label, shown);
        }
    }

    public class AdsScene : Scene
    {
        public override string Name { get { return "ads"; } }

        public override string Help
        {
            get
            {
                return "tiers          AdPriority.PrintInfo (active providers of each kind)\n" +
                    "profile        ResetOrder(the scene's profile: YoMob 3, UnityAds 1, Vungle 0; WZAd 1; Tapjoy 1)\n" +
                    "json TEXT      ResetOrder(TEXT), e.g. {\"Video\":[{\"YoMob\":1},{\"Mobvista\":1}]}\n" +
                    "pick KIND N NAME...   N picks (KIND video|interstitial|wall) with the named providers available\n" +
                    "loader video|interstitial   a new AdLoader over YoMob / WZAd; its state changes are printed\n" +
                    "finish         AdLoader.FinishShow\n" +
                    "provider KIND NAME    AdLoader.GetProvider(NAME): the class made, or null\n" +
                    "sdk yomob|wzad METHOD [TEXT]   the SDK's message to the provider object\n" +
                    "sdk tapjoy METHOD [ARGS]       the Tapjoy plugin's callback on the provider\n" +
                    "log TEXT       M_Logger.Log(TEXT); screen: the on-screen log";
            }
        }

        /// <summary>
        /// These are static so that the static NewLoader and the handlers set up in Build reach the
        /// objects this Build made.
        /// </summary>
        public static M_MediationProfile Profile;
        public static AdPriority Priority;
        public static YoMobProvider YoMob;
        public static WZAdProvider WZAd;
        public static TapjoyProvider Tapjoy;
        public static AdLoaderRunner Runner;
        public static AdLoader<M_VideoProvider, AdProviderVideo> VideoLoader;
        public static AdLoader<M_InterstitialProvider, AdProviderInterstitial> InterstitialLoader;
        /// <summary>
        /// finishShow points at the current loader's FinishShow; unwire removes that loader's
        /// OnLoadComplete subscription from its provider.
        /// </summary>
        static Action finishShow, unwire;

        public override void Build()
        {
            // Everything M_Logger.Log writes goes to this Text, which the screen command prints.
            M_Logger.UsingLog = new GameObject("AdLog").AddComponent<Text>();
            // The object names given here are the ones the sdk command looks up with
            // GameObject.Find, so the two must match.
            YoMob = new GameObject("YoMobProvider").AddComponent<YoMobProvider>();
            WZAd = new GameObject("WZAdProvider").AddComponent<WZAdProvider>();
            // Tapjoy is a plain object, not a component, so the sdk tapjoy command reaches it
            // through reflection rather than SendMessage.
            Tapjoy = new TapjoyProvider();
            Runner = new GameObject("AdLoaderRunner").AddComponent<AdLoaderRunner>();
            // A new Build clears any loader and wiring left in the static fields from an earlier
            // one.
            VideoLoader = null;
            InterstitialLoader = null;
            finishShow = null;
            unwire = null;
            YoMob.OnVideoLoadComplete += (ok, p, extra) => M_Logger.Log("OnVideoLoadComplete " + ok, p);
            YoMob.OnVideoFinished += (ok, p, extra) => M_Logger.Log("OnVideoFinished " + ok, p);
            WZAd.OnInterstitialLoadComplete += (ok, p, extra) => M_Logger.Log("WZAd OnInterstitialLoadComplete " + ok);
            WZAd.OnInterstitialFinished += (ok, p, extra) => M_Logger.Log("WZAd OnInterstitialFinished " + ok);
            Tapjoy.OnWallFinished += (ok, currency, balance) => M_Logger.Log("Tapjoy OnWallFinished " + ok + " " + currency + " " + balance);
            Tapjoy.OnWallRewardDelivered += ok => M_Logger.Log("Tapjoy OnWallRewardDelivered " + ok);
            // Each provider is given a value in its kind's table; the profile command resets the
            // priority from these values again.
            Profile = new M_MediationProfile();
            Profile.VideoProviders[M_VideoProvider.YoMob] = 3;
            Profile.VideoProviders[M_VideoProvider.UnityAds] = 1;
            Profile.VideoProviders[M_VideoProvider.Vungle] = 0;
            Profile.InterstitialProviders[M_InterstitialProvider.WZAd] = 1;
            Profile.WallProviders[M_WallProvider.Tapjoy] = 1;
            Priority = new AdPriority(Profile);
        }

        /// <summary>A new loader over the scene's YoMob (video) or WZAd (interstitial), wired to the provider's load events.</summary>
        public static void NewLoader(string kind)
        {
            // The previous loader's subscription is removed first, so only the newest loader still
            // receives load completions.
            if (unwire != null) unwire();
            // Any kind other than "video" takes the interstitial branch.
            if (kind == "video")
            {
                // The loader is kept both in the static field and in a local, and the lambdas
                // below capture the local, so unwire later detaches exactly this loader.
                var loader = VideoLoader = new AdLoader<M_VideoProvider, AdProviderVideo>(M_VideoProvider.YoMob, YoMob);
                YoMob.OnVideoLoadComplete += loader.OnLoadComplete;
                unwire = () => YoMob.OnVideoLoadComplete -= loader.OnLoadComplete;
                loader.onLoadCompleteHandler += (ok, p) => M_Logger.Log("loader " + p + " load complete " + ok);
                // Init runs after the handlers are attached, so a completion raised during it
                // already reaches them.
                loader.Init();
                finishShow = loader.FinishShow;
                // The runner starts after Init, so the first printed state is the one Init left.
                Runner.Run("YoMob", loader.Update, () => loader.State);
            }
            else
            {
                var loader = InterstitialLoader = new AdLoader<M_InterstitialProvider, AdProviderInterstitial>(M_InterstitialProvider.WZAd, WZAd);
                WZAd.OnInterstitialLoadComplete += loader.OnLoadComplete;
                unwire = () => WZAd.OnInterstitialLoadComplete -= loader.OnLoadComplete;
                loader.onLoadCompleteHandler += (ok, p) => M_Logger.Log("loader " + p + " load complete " + ok);
                loader.Init();
                finishShow = loader.FinishShow;
                Runner.Run("WZAd", loader.Update, () => loader.State);
            }
        }

        /// <summary>Counts n picks with the named providers available (the scene's own provider where it has one).</summary>
        static void Pick<TE, TP>(string[] names, int n, Func<TE, TP> provider, Func<Dictionary<TE, TP>, TP> pick) where TE : struct
        {
            // Each name is parsed to its enum value as a key and mapped to an object. An unknown
            // name throws from Enum.Parse, and a repeated name throws from ToDictionary.
            var available = names.ToDictionary(s => (TE)Enum.Parse(typeof(TE), s), s => provider((TE)Enum.Parse(typeof(TE), s)));
            var counts = new Dictionary<string, int>();
            for (int i = 0; i < n; i++)
            {
                // The same set of available providers is passed on every one of the n calls.
                TP picked = pick(available);
                // Providers are matched by reference. For interstitial and wall every name maps to
                // one shared object, so each pick is counted under the first matching entry
                // enumerated.
                string key = picked == null ? "none" : available.First(kv => ReferenceEquals(kv.Value, picked)).Key.ToString();
                // With the counts {YoMob: 2} and a new YoMob pick, the count becomes 3; a key seen
                // for the first time starts at 1.
                counts[key] = (counts.TryGetValue(key, out int c) ? c : 0) + 1;
            }
            // Prints the counts in one line sorted by key, for example "  YoMob 7, none 3" in
            // whatever order the sort gives.
            Console.WriteLine("  " + string.Join(", ", counts.OrderBy(kv => kv.Key).Select(kv => kv.Key + " " + kv.Value)));
        }

        /// <summary>
        /// Prints the class name of what GetProvider returned, or "null".
        /// </summary>
        static string Made(object provider) { return provider == null ? "null" : provider.GetType().Name; }

        public override bool Command(string[] words)
        {
            // The words after the command joined back with spaces; json and log use it as their
            // text.
            string rest = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                case "tiers": Priority.PrintInfo(); return true;
                case "profile": Console.WriteLine("  " + Priority.ResetOrder(Profile)); Priority.PrintInfo(); return true;
                case "json": Console.WriteLine("  " + Priority.ResetOrder(rest)); Priority.PrintInfo(); return true;
                // The pick form is pick KIND N NAME...: a non-number N throws from int.Parse, and
                // any KIND other than video or interstitial is counted as wall.
                case "pick":
                    string[] names = words.Skip(3).ToArray();
                    int n = int.Parse(words[2]);
                    if (words[1] == "video")
                        Pick<M_VideoProvider, AdProviderVideo>(names, n, p => p == M_VideoProvider.YoMob ? YoMob : new ListedProvider(), Priority.GetPrimeAvaiableVideoProvider);
                    else if (words[1] == "interstitial")
                        Pick<M_InterstitialProvider, AdProviderInterstitial>(names, n, p => WZAd, Priority.GetPrimeAvailableInterstitialProvider);
                    else
                        Pick<M_WallProvider, AdProviderWall>(names, n, p => Tapjoy, Priority.GetPrimeAvailableWallProvider);
                    return true;
                case "loader": NewLoader(words[1]); return true;
                // Before any loader has been made, finishShow is null and finish does nothing.
                case "finish": if (finishShow != null) finishShow(); return true;
                case "provider":
                    // GetProvider is called on the generic type itself, so it needs no loader to
                    // have been made; any kind other than video or interstitial is treated as
                    // wall.
                    if (words[1] == "video")
                        Console.WriteLine("  " + Made(AdLoader<M_VideoProvider, AdProviderVideo>.GetProvider((M_VideoProvider)Enum.Parse(typeof(M_VideoProvider), words[2]))));
                    else if (words[1] == "interstitial")
                        Console.WriteLine("  " + Made(AdLoader<M_InterstitialProvider, AdProviderInterstitial>.GetProvider((M_InterstitialProvider)Enum.Parse(typeof(M_InterstitialProvider), words[2]))));
                    else
                        Console.WriteLine("  " + Made(AdLoader<M_WallProvider, AdProviderWall>.GetProvider((M_WallProvider)Enum.Parse(typeof(M_WallProvider), words[2]))));
                    return true;
                case "sdk":
                    // The words from the fourth one on, sent as the single string argument of
                    // SendMessage.
                    string text = string.Join(" ", words.Skip(3));
                    // Any target other than tapjoy is sent as an SDK message: yomob goes to
                    // YoMobProvider and every other name goes to WZAdProvider.
                    if (words[1] == "tapjoy")
                    {
                        // Looks up a public method by the given name. A name with no match gives
                        // null, so the next line throws; an overloaded name throws
                        // AmbiguousMatchException.
                        MethodInfo m = typeof(TapjoyProvider).GetMethod(words[2]);
                        // Parameter i takes the word at 3 + i converted to the parameter's type.
                        // For example, "sdk tapjoy M true 5" passes true and 5 to a method M(bool,
                        // int). Too few words throws.
                        object[] args = m.GetParameters().Select((p, i) => Convert.ChangeType(words[3 + i], p.ParameterType)).ToArray();
                        m.Invoke(Tapjoy, args);
                    }
                    else
                        GameObject.Find(words[1] == "yomob" ? "YoMobProvider" : "WZAdProvider").SendMessage(words[2], text);
                    return true;
                case "log": M_Logger.Log(rest); return true;
                // Prints the on-screen log Text that M_Logger writes to.
                case "screen": Console.WriteLine(M_Logger.UsingLog.text); return true;
            }
            // Returns false when the first word is not a command this scene knows.
            return false;
        }
    }
}
