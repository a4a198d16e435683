// Scene "cutscene": two cutscenes (Intro with the project's cinema items on its timeline, Epilogue
// that Intro plays), the actors and cameras the finders wire, the UI the items write to, the
// CutsceneController that plays them, and the animator, ad, analytics and audio objects.
using System;
using System.Collections.Generic;
using System.Linq;
using CinemaDirector;
using Newtonsoft.Json;
using SolvoVik.Utilities.Advertisements;
using SolvoVik.Utilities.Analytics;
using SolvoVik.Utilities.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>What SendMessageGlobal sends to in the scene.</summary>
    public class MessageReceiver : MonoBehaviour
    {
        /// <summary>
        /// Values that are not strings are stored as null entries, because of the cast with as.
        /// </summary>
        public List<string> received = new List<string>();

        /// <summary>
        /// Reached by name: both message items in Build give this method name to SendMessageGlobal.
        /// </summary>
        void OnCutsceneMessage(object value) { received.Add(value as string); }
    }

    /// <summary>Prints what the player sees change: once when a value starts changing, once when it settles.</summary>
    public class ChangeWatcher : MonoBehaviour
    {
        /// <summary>
        /// Base time for every printed offset; the play command sets it.
        /// </summary>
        public static float since;
        public List<(string name, Func<string> value)> watched = new List<(string, Func<string>)>();
        /// <summary>
        /// For each watched name this holds the last value seen, the last value printed, and the
        /// time of the latest change, with -1 meaning the value has settled.
        /// </summary>
        readonly Dictionary<string, (string last, string printed, float changedAt)> seen = new Dictionary<string, (string, string, float)>();

        void LateUpdate()
        {
            foreach ((string name, Func<string> value) in watched)
            {
                string now = value();
                // The first reading counts as already printed and settled, so the initial value is
                // never printed.
                if (!seen.TryGetValue(name, out var s)) s = (now, now, -1f);
                // A value that differs from the last one starts or continues a change. It is
                // printed only at the start of a change, and every further change restarts the
                // timer.
                if (now != s.last)
                {
                    if (s.changedAt < 0f) { Print(name, now); s.printed = now; }
                    s = (now, s.printed, Time.time);
                }
                else if (s.changedAt >= 0f && Time.time - s.changedAt >= 0.2f)
                {
                    // After 0.2 s with no change, the settled value is printed unless it equals
                    // the value printed at the start. For example, with readings 'A' at 0.0, 'AB'
                    // at 0.1 and 'ABC' at 0.2, 'A' prints at 0.0 and 'ABC' at the first frame at
                    // or after 0.4.
                    if (now != s.printed) Print(name, now);
                    s = (now, now, -1f);
                }
                seen[name] = s;
            }
        }

        /// <summary>
        /// Times before since are shown as 0, since play sets since a frame ahead of the current
        /// time.
        /// </summary>
        static void Print(string name, string value) { Console.WriteLine("  t+{0:F2}s {1}: {2}", Math.Max(0f, Time.time - since), name, value); }
    }

    public class CutsceneScene : Scene
    {
        public override string Name { get { return "cutscene"; } }

        public override string Help
        {
            get
            {
                return "play N         CutsceneController.PlayCutscene(N, callback) (0 Intro, 1 Epilogue)\n" +
                    "pause N        pause cutscene N (play N goes on)\n" +
                    "seek N T       set cutscene N to time T without playing\n" +
                    "show           texts, panel, triggers, camera, messages, callbacks\n" +
                    "trigger NAME   TSsetTrigger(NAME) on Hero; act HUMANACT: TSsetTrigger(TSArtEnums.HumanAct)\n" +
                    "ad             ADController: reachability, ShowVideo; net on|off\n" +
                    "analytics on|off   GameAnalyticsController.Instance.EnableGameAnalytics\n" +
                    "account NAME   an account record to JSON and back";
            }
        }

        /// <summary>
        /// The play and pause callbacks that have run; Build clears it and show prints it.
        /// </summary>
        static readonly List<string> callbacks = new List<string>();

        public override void Build()
        {
            callbacks.Clear();
            // The shaker later moves this camera, which starts at (0, 1, -10); the watcher prints
            // its position.
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0f, 1f, -10f);
            // The shot camera starts disabled; the ShotFinder below looks it up by name, and the
            // watcher prints whether it is on or off.
            new GameObject("ShotCamera", typeof(Camera)).GetComponent<Camera>().enabled = false;
            // An empty actor that the Robot track group's ActorFinder finds by name.
            new GameObject("Robot");
            GameObject hero = new GameObject("Hero") { tag = "Player" };
            // Hero is kept inactive while its Animator gets its parameters and the AnimatorTester
            // is added. In Unity, the wake-up of a component added to an inactive object waits
            // until activation, so both components are complete when Hero wakes.
            hero.SetActive(false);
            hero.AddComponent<Animator>().SetParameters("IDLE", "WALK", "RUN", "CHEER");
            hero.AddComponent<AnimatorTester>();
            hero.SetActive(true);
            // The objects named here are found by name later: Receiver by the message items and
            // the watcher, and the texts by show.
            new GameObject("Receiver", typeof(MessageReceiver));
            Text narration = NewText("Narration", ""), counter = NewText("Counter", ""), report = NewText("Report", "...........");
            // The source texts hold the content that the counter and reporter items write into
            // Counter and Report.
            Text counterSource = NewText("CounterSource", "Exoplanet found"), reportSource = NewText("ReportSource", "Report: habitable zone");
            new GameObject("ChangePanel", typeof(Image));

            // Epilogue is built and activated before Intro, so it is already in the scene when
            // Intro wakes and its CutsceneFinder looks Epilogue up by name.
            Transform epilogue = NewCutscene("Epilogue", 1f);
            Transform epilogueTrack = NewGroup<TrackGroup>(epilogue, "Global Track Group");
            // The message fires at 0.5 s of Epilogue's 1 s timeline and adds "epilogue" to the
            // Receiver's list.
            SendMessageGlobal bye = NewItem<SendMessageGlobal>(epilogueTrack, "Message", 0.5f);
            bye.GameObjectRef = GameObject.Find("Receiver");
            bye.MethodName = "OnCutsceneMessage";
            bye.Parameter = "epilogue";
            epilogue.gameObject.AddComponent<CutsceneCallback>().autoDestroy = true;
            epilogue.gameObject.SetActive(true);

            // Intro's 10 s timeline runs the shot from 0 to 10 s and the fade from 0 to 2 s. After
            // that come the narrator at 2.5, Cheer at 3, the shake at 4, the counter at 5, the
            // reporter at 6, the message at 7 and Play Epilogue at 9.
            Transform intro = NewCutscene("Intro", 10f);
            Transform track = NewGroup<TrackGroup>(intro, "Global Track Group");
            // The shot's ShotFinder wires the camera named in targetName to the shot.
            ShotFinder shot = NewItem<CinemaShot>(track, "Shot", 0f).gameObject.AddComponent<ShotFinder>();
            shot.GetComponent<CinemaShot>().Duration = 10f;
            shot.targetName = "ShotCamera";
            NewItem<UGUIFadeFromBlack>(track, "Fade From Black", 0f).Duration = 2f;
            CinemaNarrator narrator = NewItem<CinemaNarrator>(track, "Narrator", 2.5f);
            narrator.OutputTextBox = narration;
            narrator.textInTime = 1.5f;
            narrator.gameObject.AddComponent<CinemaLocalizationController>().localizationStringData = "A new star system lies ahead.";
            CameraShaker shaker = NewItem<CameraShaker>(track, "Shake", 4f);
            shaker.targetCamera = GameObject.Find("Main Camera").transform;
            shaker.shakeTime = 1f;
            shaker.shakeStrength = 0.5f;
            CinemaNumberCounter numbers = NewItem<CinemaNumberCounter>(track, "Counter", 5f);
            numbers.textObject = counter;
            numbers.sourceContent = counterSource;
            numbers.textInTime = 1f;
            CinemaReporter reporter = NewItem<CinemaReporter>(track, "Reporter", 6f);
            reporter.textObject = report;
            reporter.sourceContent = reportSource;
            reporter.textInTime = 1f;
            SendMessageGlobal message = NewItem<SendMessageGlobal>(track, "Message", 7f);
            message.GameObjectRef = GameObject.Find("Receiver");
            message.MethodName = "OnCutsceneMessage";
            message.Parameter = "intro";
            // The CutsceneFinder gives this PlayCutscene item the cutscene named Epilogue; show
            // prints which one it got.
            NewItem<PlayCutscene>(track, "Play Epilogue", 9f).gameObject.AddComponent<CutsceneFinder>().targetName = "Epilogue";
            NewGroup<ActorTrackGroup>(intro, "Robot Track Group").gameObject.AddComponent<ActorFinder>().targetName = "Robot";
            Transform heroTrack = NewGroup<CharacterTrackGroup>(intro, "Hero Track Group");
            // The hero group finds its character by tag rather than by name, which works because
            // Hero is tagged Player.
            CharacterFinder heroFinder = heroTrack.gameObject.AddComponent<CharacterFinder>();
            heroFinder.findType = EnumGameObjectFindType.TAG;
            heroFinder.targetTag = "Player";
            // At 3 s this item sets the CHEER trigger on the group's character, which is one of
            // the parameters given to Hero's Animator.
            NewItem<SetEasyTriggerAniEvent>(heroTrack, "Cheer", 3f).triggerName = "CHEER";
            intro.gameObject.SetActive(true);

            // List order sets the indexes play, pause and seek use: 0 is Intro and 1 is Epilogue.
            new GameObject("CutsceneController").AddComponent<CutsceneController>().cutscenes.AddRange(new[] { intro.GetComponent<Cutscene>(), epilogue.GetComponent<Cutscene>() });
            new GameObject("ADController", typeof(ADController));
            new GameObject("GameAnalytics", typeof(GameAnalyticsController));
            new GameObject("Audio", typeof(AudioSample)).GetComponent<AudioSample>().audioDatas.AddRange(new[] {
                new AudioSample.AudioData { type = AudioSample.AudioCallType.Sample_a, clip = new AudioClip { name = "chime" } },
                new AudioSample.AudioData { type = AudioSample.AudioCallType.Sample_b, clip = new AudioClip { name = "whoosh" } } });

            ChangeWatcher watcher = new GameObject("[Watcher]").AddComponent<ChangeWatcher>();
            // Each loop pass captures its own name, so the two lambdas read Intro and Epilogue
            // separately.
            foreach (string name in new[] { "Intro", "Epilogue" }) watcher.watched.Add((name, () => State(name)));
            foreach (Text text in new[] { narration, counter, report }) watcher.watched.Add((text.name, () => "'" + text.text + "' " + text.color));
            watcher.watched.Add(("ChangePanel", Panel));
            // These readers look up their objects by name each frame, so they reflect the scene as
            // it is at that moment.
            watcher.watched.Add(("ShotCamera", () => GameObject.Find("ShotCamera").GetComponent<Camera>().enabled ? "on" : "off"));
            watcher.watched.Add(("Hero triggers", () => string.Join(", ", hero.GetComponent<Animator>().triggersSet)));
            watcher.watched.Add(("Main Camera", () => shaker.targetCamera.position.ToString()));
            watcher.watched.Add(("messages", () => string.Join(", ", GameObject.Find("Receiver").GetComponent<MessageReceiver>().received)));
        }

        static Text NewText(string name, string text)
        {
            Text t = new GameObject(name).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>An inactive cutscene object: its items and finders wake when it is activated, fields set.</summary>
        static Transform NewCutscene(string name, float duration)
        {
            GameObject go = new GameObject(name);
            // The object is deactivated before the Cutscene is added, so the Cutscene and the
            // children added later wake only when the caller activates it, with their fields
            // already set.
            go.SetActive(false);
            go.AddComponent<Cutscene>().Duration = duration;
            return go.transform;
        }

        /// <summary>
        /// The new group is parented under the cutscene object, which is how the cutscene holds it.
        /// </summary>
        static Transform NewGroup<T>(Transform cutscene, string name) where T : TrackGroup
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(cutscene);
            go.AddComponent<T>();
            return go.transform;
        }

        static T NewItem<T>(Transform group, string name, float firetime) where T : TimelineItem
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(group);
            T item = go.AddComponent<T>();
            // firetime is the item's start time in seconds on its cutscene's timeline.
            item.firetime = firetime;
            return item;
        }

        /// <summary>
        /// Indexes the controller's list in the order Build gave it; an index outside the list
        /// throws.
        /// </summary>
        static Cutscene CutsceneAt(int idx) { return GameObject.Find("CutsceneController").GetComponent<CutsceneController>().cutscenes[idx]; }

        static string State(string name)
        {
            GameObject go = GameObject.Find(name);
            // "gone" is returned when no object with that name is found.
            if (go == null) return "gone";
            Cutscene c = go.GetComponent<Cutscene>();
            // An Inactive cutscene shows only its state; any other state adds the running time, as
            // in " at 2.50".
            return c.State + (c.State == Cutscene.CutsceneState.Inactive ? "" : string.Format(" at {0:F2}", c.RunningTime));
        }

        static string Panel()
        {
            Image panel = GameObject.Find("ChangePanel").GetComponent<Image>();
            return (panel.enabled ? "shown " : "hidden ") + panel.color;
        }

        public override bool Command(string[] words)
        {
            // Hero's Animator is looked up on every command, because trigger, act and show use it.
            Animator hero = GameObject.Find("Hero").GetComponent<Animator>();
            switch (words[0])
            {
                case "play":
                    int idx = int.Parse(words[1]);
                    CutsceneController controller = GameObject.Find("CutsceneController").GetComponent<CutsceneController>();
                    // Times are counted from one frame time past now, and earlier times print as
                    // 0.
                    ChangeWatcher.since = Time.time + Host.FrameTime;
                    controller.PlayCutscene(idx, () =>
                    {
                        callbacks.Add("play " + idx + " finished");
                        Console.WriteLine("  t+{0:F2}s callback: play {1} finished", Math.Max(0f, Time.time - ChangeWatcher.since), idx);
                    });
                    // The index is checked before the lookup; an index outside the list or an
                    // empty slot gives no pause callback.
                    CutsceneCallback cb = idx >= 0 && idx < controller.cutscenes.Count && controller.cutscenes[idx] != null ? controller.cutscenes[idx].GetComponent<CutsceneCallback>() : null;
                    // Assigning the callback replaces any pause callback set by an earlier play.
                    if (cb != null) cb.pauseCallback = () => { callbacks.Add("play " + idx + " paused"); Console.WriteLine("  callback: play " + idx + " paused"); };
                    return true;
                case "pause": CutsceneAt(int.Parse(words[1])).Pause(); return true;
                // seek uses break rather than return, so the state summary below is printed
                // afterwards; the time is parsed with the invariant culture, as in "1.5".
                case "seek": CutsceneAt(int.Parse(words[1])).SetRunningTime(float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture)); break;
                case "trigger":
                case "act":
                    // act takes the name of a TSArtEnums.HumanAct value; an unknown name throws
                    // from Enum.Parse.
                    if (words[0] == "act") hero.TSsetTrigger((TSArtEnums.HumanAct)Enum.Parse(typeof(TSArtEnums.HumanAct), words[1]));
                    else hero.TSsetTrigger(words[1]);
                    Console.WriteLine("Hero triggers set: " + string.Join(", ", hero.triggersSet));
                    return true;
                case "net":
                    // "on" means reachable over the local network and any other word means not
                    // reachable, which is what ad then reports.
                    Application.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                    return true;
                case "ad":
                    Console.WriteLine("internet available: " + ADController.Instance.isInternetAvailable());
                    ADController.Instance.ShowVideo();
                    return true;
                case "analytics":
                    GameAnalyticsController.Instance.EnableGameAnalytics(words[1] == "on");
                    Console.WriteLine("analytics enabled: " + GameAnalyticsController.Instance.enable);
                    return true;
                case "account":
                    // Writes an account record with one provider entry to JSON and reads it back,
                    // then prints the JSON and the values read back.
                    _accountDBTable_ account = new _accountDBTable_ { AccountId = "1", Name = words[1] };
                    account.ProviderData["device"] = new AuthProviderData { Id = "d-1", Token = "t-" + words[1] };
                    string json = JsonConvert.SerializeObject(account);
                    _accountDBTable_ back = JsonConvert.DeserializeObject<_accountDBTable_>(json);
                    Console.WriteLine(json + "\nread back: " + back.Name + ", device token " + back.ProviderData["device"].Token);
                    return true;
                // show falls through to the summary below; an unknown command returns false.
                case "show": break;
                default: return false;
            }
            Console.WriteLine("Intro: " + State("Intro") + "; Epilogue: " + State("Epilogue"));
            // Prints the actor that each actor track group under Intro resolved.
            foreach (ActorTrackGroup g in GameObject.Find("Intro").GetComponentsInChildren<ActorTrackGroup>()) Console.WriteLine(g.name + " actor: " + g.Actor.name);
            CinemaShot shot = GameObject.Find("Shot").GetComponent<CinemaShot>();
            // Prints an empty name when the PlayCutscene item has no cutscene.
            Console.WriteLine("Shot camera: " + shot.shotCamera.name + (shot.shotCamera.enabled ? " on" : " off") + "; Play Epilogue plays: " + GameObject.Find("Play Epilogue").GetComponent<PlayCutscene>().cutscene?.name);
            foreach (string name in new[] { "Narration", "Counter", "Report" })
            {
                Text t = GameObject.Find(name).GetComponent<Text>();
                Console.WriteLine(name + ": '" + t.text + "' " + t.color);
            }
            Console.WriteLine("ChangePanel: " + Panel());
            Console.WriteLine("Hero triggers set: " + string.Join(", ", hero.triggersSet) + "; AnimatorTester states: " + string.Join(", ", hero.GetComponent<AnimatorTester>().statesName)
                + "; Cheer lists: " + string.Join(", ", GameObject.Find("Cheer").GetComponent<SetEasyTriggerAniEvent>().statesName));
            Console.WriteLine("Main Camera: " + GameObject.Find("Main Camera").transform.position);
            Console.WriteLine("messages received: " + string.Join(", ", GameObject.Find("Receiver").GetComponent<MessageReceiver>().received));
            Console.WriteLine("callbacks run: " + string.Join(", ", callbacks));
            Console.WriteLine("audio: " + string.Join(", ", GameObject.Find("Audio").GetComponent<AudioSample>().audioDatas.Select(a => a.type + "=" + a.clip.name)));
            return true;
        }
    }
}
