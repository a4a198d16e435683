// The game (scene "game", Unity's "Main"): its MainController starts the game. The "Room" scene that
// GameController loads is built here too: the room tiles, the space terminal and the heroes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public class GameScene : Scene
    {
        public override string Name { get { return "game"; } }
        /// <summary>
        /// The Unity scene name this scene stands for.
        /// </summary>
        public override string UnityName { get { return MainController.MAIN_SCENE; } }

        /// <summary>
        /// The tiles are made in this order: index i decides the tile's height.
        /// </summary>
        static readonly string[] Rooms = { ConstValue.FIRSTROOM_NAME, "Room_Lab", "Room_Garden" };
        /// <summary>
        /// Next tries these names in this order every frame and presses the first one that
        /// Host.Click accepts.
        /// </summary>
        static readonly string[] NextButtons = { "CutsceneSkip", "DialogNext", "SpaceDialogNext", "ReportConfirm", "MissionClose",
            "TutorialNext", "NotificationOk", "ResultsConfirm" };

        public override void Build()
        {
            // Registers the builder for the "Room" scene that GameController loads.
            Host.RegisterScene("Room", BuildRoom);
            // Adding MainController is what starts the game.
            new GameObject("Main").AddComponent<MainController>();
        }

        static void BuildRoom()
        {
            RoomController room = new GameObject("Room").AddComponent<RoomController>();
            for (int i = 0; i < Rooms.Length; i++)
            {
                RoomTileBase tile = Child(room, Rooms[i]).AddComponent<RoomTileBase>();
                tile.roomName = Rooms[i];
                // Tile i sits 10 units below the one before it, with its camera point 2 units
                // lower; for i = 2 that gives the tile at (0, -20, 0) and the camera at (0, -22,
                // 0).
                tile.transform.localPosition = new Vector3(0f, -10f * i, 0f);
                tile.roomTileCameraPos = new Vector3(0f, -10f * i - 2f, 0f);
                room.roomTiles.Add(tile);
            }
            room.roomSpaceTerminalCtrl = Child(room, "SpaceTerminal").AddComponent<RoomSpaceTerminalController>();
            // Clicking Hero or Heroine calls the room's avatar handler with the matching avatar.
            Child(room, "Hero").AddComponent<Button>().onClick.AddListener(() => room.OnAvatarClick(EnumRoomAvatar.HERO));
            Child(room, "Heroine").AddComponent<Button>().onClick.AddListener(() => room.OnAvatarClick(EnumRoomAvatar.HEROINE));
        }

        static GameObject Child(Component parent, string name)
        {
            GameObject obj = new GameObject(name);
            obj.transform.SetParent(parent.transform);
            return obj;
        }

        public override string Help
        {
            get
            {
                return "show           what the screen and the save hold now\n" +
                       "next [N]       press the dialogue's, report's or list's button once it shows (N times)\n" +
                       "move DX DY     drag a finger to steer the ship DX, DY units in space\n" +
                       "goto STAR      steer the ship onto that star (its id, e.g. Exo_1)\n" +
                       "hold KEY S     hold a key (UpArrow, DownArrow, LeftArrow, RightArrow, W, A, S, D) S seconds\n" +
                       "name P [S]     name the newly found planet P (and its system S) in the open report\n" +
                       "buttons: " + string.Join(", ", NextButtons) + ", ScanButton, RepositionButton, MissionButton,\n" +
                       "         BackRoomButton, EnterSpace, Hero, Heroine (click NAME)";
            }
        }

        public override bool Command(string[] words)
        {
            switch (words[0])
            {
                case "show": Show(); return true;
                case "next":
                    // N defaults to 1, and the loop stops early when Next finds nothing to press.
                    for (int i = words.Length > 1 ? int.Parse(words[1]) : 1; i > 0; i--)
                    {
                        string pressed = Next();
                        if (pressed == null) { Console.WriteLine("nothing to press for 10 s"); break; }
                        Console.WriteLine("pressed " + pressed);
                    }
                    return true;
                case "move": Steer(new Vector3(Number(words[1]), Number(words[2]), 0f)); return true;
                case "goto": if (!Goto(words[1])) Console.WriteLine("no star " + words[1] + " in space"); return true;
                case "hold":
                    // The key must be a KeyCode name. It is released after S seconds, and one more
                    // step lets a frame see the release.
                    KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
                    Host.SetKey(key, true);
                    Host.Wait(Number(words[2]));
                    Host.SetKey(key, false);
                    Host.Step();
                    return true;
                case "name":
                    UIStarReportController report = UIRootController.Instance.starReportCtrl;
                    // Naming needs the report to be open and editable; when S is left out, the
                    // system keeps its current name.
                    if (!report.gameObject.activeSelf || !report.isEditable) { Console.WriteLine("no report to name"); return true; }
                    report.planetName = words[1];
                    report.systemName = words.Length > 2 ? words[2] : report.systemName;
                    return true;
            }
            return false;
        }

        /// <summary>Presses the first of the dialogue/report/list buttons to show up within 10 s; its name, or null.</summary>
        public static string Next()
        {
            string pressed = null;
            // Steps at most 500 frames and stops at the first frame in which a button was pressed.
            for (int frame = 0; pressed == null && frame < 500; frame++)
                if ((pressed = NextButtons.FirstOrDefault(Host.Click)) == null) Host.Step();
            // Waits 0.1 s after pressing, or after giving up.
            Host.Wait(0.1f);
            return pressed;
        }

        /// <summary>Steers the ship onto the star; false when space is not shown or has no such star.</summary>
        public static bool Goto(string starId)
        {
            SpaceController space = GameController.Instance.spaceCtrl;
            StarBase star = space == null || !space.gameObject.activeSelf ? null : space.starPool.FirstOrDefault(s => s.starBaseData.starId == starId);
            if (star == null) return false;
            // The distance to steer is the star's position minus the ship's position in space.
            Steer(star.starBaseData.position - space.mainLayerPos);
            return true;
        }

        static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

        /// <summary>A finger held off its starting point steers the ship at its speed: one Moved frame a step.</summary>
        public static void Steer(Vector3 distance)
        {
            SpaceController space = GameController.Instance.spaceCtrl;
            Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            // The finger is placed 100 pixels from the screen centre in the direction of travel; a
            // distance under 0.001 leaves the finger at the centre.
            Vector2 finger = centre + (Vector2)(distance.magnitude < 0.001f ? Vector3.zero : distance / distance.magnitude * 100f);
            // The number of Moved frames is the distance divided by the distance covered in one
            // frame. For example, a distance of 5 at moveSpeed 10 with a frame time of 0.02 gives
            // 5 / 0.2 = 25 frames. With no space controller it is 1 frame.
            int frames = space == null ? 1 : Mathf.RoundToInt(distance.magnitude / (space.moveSpeed * Host.FrameTime));
            // Each phase (Began, every Moved and Ended) gets its own step, so the game sees one
            // touch phase per frame.
            Host.Touch(TouchPhase.Began, centre);
            Host.Step();
            for (int i = 0; i < frames; i++)
            {
                Host.Touch(TouchPhase.Moved, finger);
                Host.Step();
            }
            Host.Touch(TouchPhase.Ended, finger);
            Host.Step();
        }

        static void Line(string label, object value)
        {
            string text = value == null ? "" : value.ToString();
            // Empty values are not printed, and line breaks become " | " so each item fits on one
            // line.
            if (text.Length > 0) Console.WriteLine("  " + label + ": " + text.Replace("\n", " | "));
        }

        /// <summary>
        /// Returns the text only when the component is active in the hierarchy; otherwise it
        /// returns an empty string, which Line skips.
        /// </summary>
        static string Shown(Component c, string text) { return c != null && c.gameObject.activeInHierarchy ? text : ""; }

        public static void Show()
        {
            UIRootController ui = UIRootController.Instance;
            GameController game = GameController.Instance;
            // Prints "(loading)" until both UI and game singletons exist.
            if (ui == null || game == null) { Console.WriteLine("  (loading)"); return; }
            Line("fade panel", ui.changePanel.color + (ui.touchBlock.activeSelf ? ", touch blocked" : ""));
            Line("cutscene", CinemaCutsceneController.Instance.nowSlide);
            // The row is shown counting from 1, as in "(3/7, icon …)".
            Line("dialogue", Shown(ui.storyDialogCtrl, ui.storyDialogCtrl.text.text + " (" + (ui.storyDialogCtrl.index + 1) + "/" + ui.storyDialogCtrl.rows?.Count + ", icon " + ui.storyDialogCtrl.transferIcon + ")"));
            Line("space dialogue", Shown(ui.spaceDialogCtrl, ui.spaceDialogCtrl.text.text + " (" + (ui.spaceDialogCtrl.index + 1) + "/" + ui.spaceDialogCtrl.rows?.Count + ")"));
            Line("radio", ui.realTimeDialogue.text);
            Line("scan", Shown(ui.scanAnimation, ui.scanAnimation.text));
            Line("star report", Shown(ui.starReportCtrl, ui.starReportCtrl.text.text));
            Line("missions", Shown(ui.missionCtrl, ui.missionCtrl.text.text));
            Line("results", Shown(ui.uiResultsCtrl, ui.uiResultsCtrl.text.text));
            Line("notice", Shown(ui.notificationFullCtrl, ui.notificationFullCtrl.text.text));
            SpaceHUDController hud = ui.spaceHUDCtrl;
            // The HUD line is printed only while the HUD is active.
            if (hud.gameObject.activeSelf)
                Line("space HUD", "stage " + hud.tutorialLv + (hud.counter.gameObject.activeSelf ? ", counter " + hud.counter.text : "")
                    + ", scan button " + (hud.scanBtn.interactable ? "on" : "off") + Shown(hud.gameTutorial, ", note: " + hud.gameTutorial.text)
                    + (hud.isShowMissionTutorial ? ", mission hint" : "") + (hud.isHotEffect ? ", hot" : ""));
            SpaceController space = game.spaceCtrl;
            // The space lines appear only when a space controller exists and is active.
            if (space != null && space.gameObject.activeSelf)
            {
                Line("space", "at " + space.mainLayerPos + (space.isTutorialSpace ? " (tutorial)" : "") + ", lock " + (game.HasLockTarget ? game.LockTarget.starBaseData.starId : "none")
                    + (space.detectStar != null ? ", detector -> " + space.detectStar.starBaseData.starId : ""));
                Line("stars", string.Join(", ", space.starPool.Select(s => s.starBaseData.starId + " " + s.showName + " at " + s.starBaseData.position + (s.isOwn ? " own" : ""))));
            }
            RoomController room = game.roomCtrl;
            // The room line appears only when a room controller exists and is active.
            if (room != null && room.gameObject.activeSelf)
                Line("room", "on " + (room.nowRoomTile != null ? room.nowRoomTile.roomName : "-") + ", heroes in " + room.heroesRoom + ", pet in " + room.petRoom
                    + (room.isHeroineShow ? ", heroine shown" : "") + ", terminal " + room.roomSpaceTerminalCtrl.state + ", state " + room.roomsAniState
                    + (room.nowCutscene.Length > 0 ? ", cutscene " + room.nowCutscene : "") + (room.CanMoveCamera ? ", interactive" : "")
                    + string.Concat(room.products.Select(p => ", product " + p.Key + (p.Value ? " equipped" : ""))));
            Line("room HUD", ui.roomHUD.activeSelf ? "EnterSpace" + (ui.roomHUDCollectionNew ? ", new collection" : "") : "");
            Line("music", AudioController.Instance.nowBGM + ", " + AudioController.Instance.nowSnapshot);
            // The saved lines below read the save manager's player info, whichever screen is
            // showing.
            PlayerInfo info = SaveInfoManager.Instance.playerInfo;
            Line("saved progress", string.Join(",", info.progress));
            Line("saved room", info.currentRoom + ", rooms " + string.Join(",", info.rooms) + ", voltage " + info.roomVoltageState + ", mission level " + info.currentMission + ", " + info.postMode);
            Line("saved stories", string.Join(",", info.storyReportIds) + " (last " + info.lastStoryId + ")");
            // The nested collection tables are flattened into a single list of entries, each
            // followed by its stars, planets and systems.
            Line("saved collections", string.Join(", ", info.collectionInfos.SelectMany(t => t).Select(g => g.Key + " [" + string.Join(", ", g.Value.Select(c => c.stardId + " " + c.planetName + "/" + c.systemName)) + "]"))
                + "; total " + info.totalCollectionCount + ", found " + info.findStarCount);
            Line("saved missions", string.Join(", ", info.missionInfos.SelectMany(t => t).Select(m => m.missionId + (m.isDone ? " done" : ""))));
            Line("saved dead stars", string.Join(",", info.deadStars.Keys));
        }
    }
}
