/*
 * Plays the scene "game" end to end through its singletons: GameController, SaveInfoManager's
 * player info and the UI root. Press moves dialogue and tutorial steps on through GameScene.Next,
 * Click presses a named UI button through Host.Click, and Host.Wait moves time, so each assertion
 * follows from a sequence of these calls. Most tests begin with StartInRoom, which empties the
 * progress list so the scene reaches the room instead of the first-launch tutorial. Tests then add
 * progress, stories, missions or collections to set up each case and read the results from the
 * player info, the HUD and the controllers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

/// <summary>The game through GameController, as the player plays it in the scene "game".</summary>
public class GameTests
{
    static GameController Game { get { return GameController.Instance; } }
    static PlayerInfo Info { get { return SaveInfoManager.Instance.playerInfo; } }
    static UIRootController UI { get { return UIRootController.Instance; } }
    static SpaceHUDController HUD { get { return UI.spaceHUDCtrl; } }

    static void Press(int times = 1)
    {
        // Next returns null when there is nothing left to move on, so each press here must advance
        // something.
        for (int i = 0; i < times; i++) Assert.NotNull(GameScene.Next());
    }

    static void Click(string button)
    {
        // Fails with the button's name when no active, enabled and interactable button of that
        // name exists.
        Assert.True(Host.Click(button), button);
    }

    /// <summary>A player past the first launch, started into the room, who has seen these stories.</summary>
    static void StartInRoom(params string[] storiesSeen)
    {
        Program.Start("game");
        // Cleared before any frame runs, so the scene starts from the edited info; the
        // first-launch test shows that a played tutorial stage leaves this list.
        Info.progress.Clear();
        Info.storyReportIds.AddRange(storiesSeen);
        // Three seconds carry the start into the room.
        Host.Wait(3f);
        Assert.True(UI.roomHUD.activeSelf);
    }

    static void EnterSpace()
    {
        Click("EnterSpace");
        // Entering space takes about 2.5 s.
        Host.Wait(2.5f);
    }

    static void LockAndScan(string starId)
    {
        // Goto must succeed, and the 1.2 s wait outlasts the 1 s lock time so the scan button is
        // on.
        Assert.True(GameScene.Goto(starId));
        Host.Wait(1.2f);
        Click("ScanButton");
    }

    static void Collect(string starId, bool shown = true)
    {
        // Adds a collection entry from the star's sheet data, with the id also used as its name;
        // shown false leaves it still to be shown.
        SaveInfoManager.Instance.AddCollectionInfo(GoogleDataLinker.Instance.starGoogleDataView.GetData(starId), starId, starId);
        SaveInfoManager.Instance.GetCollectionInfo(starId).isShow = shown;
    }

    [Fact]
    public void FirstLaunch_PlaysEveryTutorialStageIntoTheRoom_AndASecondStartRestoresTheSave()
    {
        // Uses a temp path with no file behind it, so the save starts empty and is written there,
        // and the second start can read it back.
        string prefs = Path.GetTempFileName();
        File.Delete(prefs);
        Program.Start("game", prefs);
        Press(3);
        Assert.Equal(EnumTutorialLv.MOVE, HUD.tutorialLv);
        Assert.True(Game.spaceCtrl.isTutorialSpace);
        // Steering 13 units along x completes the MOVE stage.
        GameScene.Steer(new Vector3(13f, 0f, 0f));
        Press();
        Assert.Equal(EnumTutorialLv.REPOSITION, HUD.tutorialLv);
        Click("RepositionButton");
        Press(3);
        Assert.Equal(EnumTutorialLv.SCAN, HUD.tutorialLv);
        // Waits out the 1 s lock before scanning the first tutorial star.
        Host.Wait(1.2f);
        Click("ScanButton");
        Press(2);
        Assert.Equal(EnumTutorialLv.SCAN_AGAIN, HUD.tutorialLv);
        LockAndScan("Tut_2");
        Press(2);
        Assert.Equal(EnumTutorialLv.SCAN_SUCCESS, HUD.tutorialLv);
        LockAndScan("Tut_3");
        Press(3);
        // Tut_3 is scanned, but only the first two tutorial stars are kept.
        Assert.Equal(new[] { "Tut_1", "Tut_2" }, Info.tutorialStarKeys);
        Host.Wait(8f);
        Assert.NotNull(Game.roomCtrl);
        Assert.False(Game.spaceCtrl.isTutorialSpace);
        // The save written to the file no longer holds the tutorial stage.
        Assert.DoesNotContain("TUTORIAL_TITLE", PlayerPrefs.GetString("PlayerInfo"));
        Press(2);
        Assert.Equal("FirstLaunch", Game.roomCtrl.roomSpaceTerminalCtrl.state);
        // Presses on until nothing is left to advance.
        while (GameScene.Next() != null) { }
        Assert.True(UI.roomHUD.activeSelf);
        Assert.Equal("One_1", Info.lastStoryId);

        // A second start on the same file restores the seen story, the mission group and the room
        // music.
        Program.Start("game", prefs);
        Host.Wait(3f);
        File.Delete(prefs);
        Assert.NotNull(Game.roomCtrl);
        Assert.True(UI.roomHUD.activeSelf);
        Assert.Equal(new[] { "One_1" }, Info.storyReportIds);
        Assert.Contains("MG_1", Info.collectionInfos[0].Keys);
        Assert.Equal(AudioBGM.AudioCallType.BGM_ROOM_1, AudioController.Instance.nowBGM);
    }

    [Fact]
    public void StartInRoom_FirstPlayIntro_FreeMode_AndNewCollectionsMoveTheHeroes()
    {
        Program.Start("game");
        // Only the tutorial stage is removed, so the rest of a new player's progress plays the
        // intro. The location slide shows at 1 s and the intro slide at 4 s; by 9.5 s the intro
        // stage is finished and the story dialog is open.
        Info.progress.Remove(EnumGameProgress.TUTORIAL_TITLE);
        Host.Wait(1f);
        Assert.Equal("Slide_Location", CinemaCutsceneController.Instance.nowSlide);
        Host.Wait(3f);
        Assert.Equal("Slide_Intro", CinemaCutsceneController.Instance.nowSlide);
        Assert.True(SaveInfoManager.Instance.CheckProgress(EnumGameProgress.INTRO_CUTSCENE));
        Host.Wait(5.5f);
        Assert.False(SaveInfoManager.Instance.CheckProgress(EnumGameProgress.INTRO_CUTSCENE));
        Assert.True(UI.storyDialogCtrl.gameObject.activeSelf);

        Program.Start("game");
        Info.progress.Clear();
        // In free mode after One_1, the first press shows the full-screen notice and clears the
        // first-free-mode flag, and OK returns to the room.
        Info.postMode = EnumPostMode.FREE;
        Info.storyReportIds.Add("One_1");
        Press();
        Assert.True(UI.notificationFullCtrl.gameObject.activeSelf);
        Assert.False(Info.isFirstFreeMode);
        Click("NotificationOk");
        Host.Wait(0.5f);
        Assert.True(UI.roomHUD.activeSelf);

        Program.Start("game");
        Info.progress.Clear();
        // With Two_2 seen, Room_Lab owned and Exo_2 not yet shown, the start puts the player and
        // the heroes in Room_Lab and marks Exo_2 shown.
        Info.storyReportIds.AddRange(new[] { "One_1", "One_2", "Two_2" });
        Info.rooms.Add("Room_Lab");
        SaveInfoManager.Instance.AddMissionGroup(0, "MG_1", false);
        Collect("Exo_1");
        Collect("Exo_2", false);
        Host.Wait(4f);
        Assert.Equal("Room_Lab", Info.currentRoom);
        Assert.Equal("Room_Lab", Game.roomCtrl.heroesRoom);
        Assert.True(SaveInfoManager.Instance.GetCollectionInfo("Exo_2").isShow);
        Assert.True(UI.roomHUD.activeSelf);
    }

    [Fact]
    public void EnterSpace_PlaysOneInGameTutorialAnEntry_AndVeryEasyShowsTheMissions()
    {
        StartInRoom("One_1");
        // Three in-game tutorials are pending, and each entry into space plays only the first
        // still pending, in the order missions, detector, filters.
        SaveInfoManager.Instance.AddProgress(EnumGameProgress.TUTORIAL_MISSION);
        SaveInfoManager.Instance.AddProgress(EnumGameProgress.TUTORIAL_DETECTOR);
        SaveInfoManager.Instance.AddProgress(EnumGameProgress.TUTORIAL_FILTER);
        EnterSpace();
        Assert.False(Game.roomCtrl.gameObject.activeSelf);
        Assert.Contains("missions", HUD.gameTutorial.text);
        Press();
        // Finishing the missions tutorial adds the first-star hint and leaves the detector
        // tutorial pending.
        Assert.True(SaveInfoManager.Instance.CheckProgress(EnumGameProgress.HINT_FIRSTSTAR));
        Assert.True(SaveInfoManager.Instance.CheckProgress(EnumGameProgress.TUTORIAL_DETECTOR));
        Click("BackRoomButton");
        // Going back to the room takes 3 s before space can be entered again.
        Host.Wait(3f);
        EnterSpace();
        Assert.Contains("detector", HUD.gameTutorial.text);
        Press();
        Assert.True(Game.spaceCtrl.isDetectorEnable);
        Assert.True(Game.spaceCtrl.canMoveCamera);
        Click("BackRoomButton");
        Host.Wait(3f);
        EnterSpace();
        Assert.Contains("Filters", HUD.gameTutorial.text);
        Press();
        Assert.True(SaveInfoManager.Instance.CheckProgress(EnumGameProgress.ENABLE_FILTER));

        Click("BackRoomButton");
        Host.Wait(3f);
        SaveInfoManager.Instance.AddMissionGroup(0, "MG_1", false);
        // With MG_1 added and very easy mode, entering space shows the mission list.
        SaveInfoManager.Instance.optionInfo.difficultyMode = EnumDifficultyMode.VERY_EASY;
        EnterSpace();
        Assert.Contains("Find a planet with oceans", UI.missionCtrl.text.text);
        Click("MissionClose");
        Assert.True(HUD.gameObject.activeSelf);
    }

    [Fact]
    public void Scan_NewExoplanetIsNamedCollectedAndDone_OwnedDeadAndSolarStaysInSpace()
    {
        StartInRoom("One_1", "One_2", "Space_1");
        SaveInfoManager.Instance.AddMissionGroup(0, "MG_1", false);
        EnterSpace();
        LockAndScan("Exo_1");
        Host.Wait(2.5f);
        // A new exoplanet's report can be named, and confirming stores the name and marks the
        // mission done.
        Assert.True(UI.starReportCtrl.isEditable);
        UI.starReportCtrl.planetName = "Aqua";
        Click("ReportConfirm");
        Assert.Equal("Aqua", SaveInfoManager.Instance.GetCollectionInfo("Exo_1").planetName);
        Assert.Contains("[done]", UI.missionCtrl.text.text);
        Click("MissionClose");
        // Closing the mission returns to the room within 5 s and reports the collection count to
        // the leaderboard.
        Host.Wait(5f);
        Assert.True(Game.roomCtrl.gameObject.activeSelf);
        Assert.True(UI.roomHUD.activeSelf);
        Assert.Contains("Leaderboard_Collection:1", SocialController.Instance.reports);

        EnterSpace();
        LockAndScan("Exo_1");
        // A known planet's report opens on the next frame, locked to the name given before.
        Host.Step();
        Assert.False(UI.starReportCtrl.isEditable);
        Assert.Equal("Aqua", UI.starReportCtrl.planetName);
        Click("ReportConfirm");
        SaveInfoManager.Instance.AddProgress(EnumGameProgress.HINT_MISSION);
        // With the mission hint pending, a dead star is recorded and raises the mission tutorial.
        LockAndScan("Dead_1");
        Host.Wait(2.5f);
        Assert.Contains("Dead_1", Info.deadStars.Keys);
        Assert.True(HUD.isShowMissionTutorial);
        LockAndScan("Sun");
        Host.Wait(2.5f);
        Assert.Equal("The Sun", UI.starReportCtrl.planetName);
        Click("ReportConfirm");
        // Four scans of three stars give three finds. Only Exo_1 counts as collected, and after
        // these the player is still in space.
        Assert.Equal(3, Info.findStarCount);
        Assert.Equal(1, Info.totalCollectionCount);
        Assert.True(Game.spaceCtrl.gameObject.activeSelf);
    }

    [Fact]
    public void Earth_EndsTheGame_StoryCreditsResultsThenTheMainMenuInFreeMode()
    {
        StartInRoom("One_1");
        EnterSpace();
        LockAndScan("Earth");
        Host.Wait(2.5f);
        Click("ReportConfirm");
        Host.Wait(1f);
        // Earth is not stored as a collection.
        Assert.Null(SaveInfoManager.Instance.GetCollectionInfo("Earth"));
        // Three presses through the story lead to the credits slide, and the results follow 3.5 s
        // later.
        Press(3);
        Assert.Equal("Slide_Credit", CinemaCutsceneController.Instance.nowSlide);
        Host.Wait(3.5f);
        Assert.True(UI.uiResultsCtrl.gameObject.activeSelf);
        Click("ResultsConfirm");
        // Confirming the results marks Earth found, allows free mode and sets the last room music.
        // A second later the post mode is free, and the next press shows the notice.
        Assert.True(Info.isFoundEarth && Info.canPlayFreeMode);
        Assert.Equal(AudioBGM.AudioCallType.BGM_LAST, Info.currentRoomBGM);
        Host.Wait(1f);
        Assert.Equal(EnumPostMode.FREE, Info.postMode);
        Press();
        Assert.True(UI.notificationFullCtrl.gameObject.activeSelf);
    }

    [Fact]
    public void Story_TriggersOpenRoomsMoveHeroesUnlockGroupsAndChangeThePanel()
    {
        StartInRoom("One_1");
        Collect("Exo_1");
        bool done = false;
        // With Exo_1 collected, One_2's first two presses open Room_Lab and move the player there.
        // The wake-up cutscene and the memory slide then follow by time.
        Game.CheckStoryProgress("One_2", () => done = true);
        Press(2);
        Assert.Equal("Room_Lab", Game.roomCtrl.nowRoomTile.roomName);
        Assert.Contains("Room_Lab", Info.rooms);
        Assert.Equal("Room_Lab", Info.currentRoom);
        Host.Wait(1f);
        Assert.Equal("HeroWakeUp", Game.roomCtrl.nowCutscene);
        Host.Wait(1.5f);
        Assert.Equal("Slide_Memory", CinemaCutsceneController.Instance.nowSlide);
        Press();
        Assert.Equal(EnumDialogTransferIcon.sub, UI.storyDialogCtrl.transferIcon);
        Press(2);
        // The callback runs only when the story ends, and its effects add group MG_S and the
        // pending detector tutorial.
        Assert.True(done);
        Assert.True(SaveInfoManager.Instance.CheckMissionGroup("MG_S"));
        Assert.True(SaveInfoManager.Instance.CheckProgress(EnumGameProgress.TUTORIAL_DETECTOR));

        Collect("Exo_2");
        done = false;
        Game.CheckStoryProgress("Two_2", () => done = true);
        Press();
        // Two_2's blackout takes hold 0.55 s after its press.
        Host.Wait(0.55f);
        Assert.Equal(VoltageState.BLACKOUT, Info.roomVoltageState);
        Press(2);
        Assert.True(done);
        // The panel keeps an exact colour, checked channel by channel by the stub's Color
        // equality.
        Assert.Equal(new Color(1f, 0.4f, 0f, 0f), UI.changePanel.color);
        Assert.Equal(EnumMissionLevel.M2, Info.currentMission);

        done = false;
        // An unknown story id calls back at once.
        Game.CheckStoryProgress("NoSuchStory", () => done = true);
        Assert.True(done);
    }

    [Fact]
    public void Story_LockedMissionGroupShowsOnlyTheLockMessage_AndSkipKeepsTheEffects()
    {
        StartInRoom("One_1");
        bool done = false;
        Game.CheckStoryProgress("Two_2", () => done = true);
        // Here, unlike the run after Exo_2 was collected, Two_2's group is locked: the dialog
        // shows only the lock message, one press ends it, and the blackout never comes.
        Assert.Equal("LockMessage_M_3", UI.storyDialogCtrl.rows[0].locKey);
        Press();
        Assert.True(done);
        Assert.Equal(VoltageState.STABLE, Info.roomVoltageState);

        done = false;
        // Skipping calls back at once and shows no dialog. The room and the detector tutorial are
        // still added, but MG_S is not.
        Game.CheckStoryProgress("One_2", () => done = true, true);
        Assert.True(done);
        Assert.Contains("Room_Lab", Info.rooms);
        Assert.False(SaveInfoManager.Instance.CheckMissionGroup("MG_S"));
        Assert.True(SaveInfoManager.Instance.CheckProgress(EnumGameProgress.TUTORIAL_DETECTOR));
        Assert.False(UI.storyDialogCtrl.gameObject.activeSelf);
    }

    [Fact]
    public void Story_DetectorGlitchHeroineAndMusicTriggers()
    {
        StartInRoom("One_1");
        Game.CheckStoryProgress("Space_1", null);
        // Space_1's first step turns on the blackout and the UI glitch. The second enables the
        // detector, ends both and switches the space music.
        Press();
        Assert.True(SaveInfoManager.Instance.CheckProgress(EnumGameProgress.ENABLE_BLACKOUT) && UI.isGlitch);
        Assert.False(SaveInfoManager.Instance.CheckProgress(EnumGameProgress.ENABLE_DETECTOR));
        Press();
        Assert.True(SaveInfoManager.Instance.CheckProgress(EnumGameProgress.ENABLE_DETECTOR));
        Assert.False(SaveInfoManager.Instance.CheckProgress(EnumGameProgress.ENABLE_BLACKOUT) || UI.isGlitch);
        Assert.Equal(AudioBGM.AudioCallType.BGM_SPACE_2, Info.currentSpaceBGM);
        Press();

        Game.CheckStoryProgress("Intro_3", null);
        Press();
        // Intro_3 turns the camera glitch on for one step and off at the next.
        Assert.True(CameraGroupController.Instance.isGlitch);
        Press();
        Assert.False(CameraGroupController.Instance.isGlitch);
        Press();

        // Skipped stories still apply their effects: Sub_1 plays and saves the second room music,
        // One_1 shows the heroine and Last_2 removes the heroine stage.
        Game.CheckStoryProgress("Sub_1", null, true);
        Assert.Equal(AudioBGM.AudioCallType.BGM_ROOM_2, AudioController.Instance.nowBGM);
        Assert.Equal(AudioBGM.AudioCallType.BGM_ROOM_2, Info.currentRoomBGM);
        Game.CheckStoryProgress("One_1", null, true);
        Assert.True(Game.roomCtrl.isHeroineShow);
        Game.CheckStoryProgress("Last_2", null, true);
        Assert.False(SaveInfoManager.Instance.CheckProgress(EnumGameProgress.HEROINE_SHOW));
    }

    [Fact]
    public void Progress_OneNewRoomStoryACall_SpaceStories_AvatarTalk_AndNowProgress()
    {
        Program.Start("game");
        Info.progress.Clear();
        // With no stories seen, five presses play One_1, which also sets the heroine's talk.
        Press(5);
        Assert.Equal(new[] { "One_1" }, Info.storyReportIds);
        Assert.Equal("Talk_Lisa_1", Info.currentHeroineTalk);
        bool done = false;
        // There is nothing new to trigger, so the callback runs at once and there is no current
        // progress.
        Game.CheckProgression(() => done = true);
        Assert.True(done);
        Assert.Null(Game.GetNowProgress());

        Collect("Exo_1");
        // With one collection, the next progress step needs one star. The space check adds Space_1
        // and calls back after three presses, and a second check finds nothing.
        Assert.Equal(1, Game.GetNowProgress().numOfStars);
        done = false;
        Assert.True(Game.CheckSpaceProgress(() => done = true));
        Assert.Equal("Space_1", Info.storyReportIds.Last());
        Press(3);
        Assert.True(done);
        Assert.False(Game.CheckSpaceProgress(null));

        Info.currentHeroTalk = string.Empty;
        Info.lastStoryId = "One_2";
        // With no hero talk yet and One_2 as the last story, the hero's first talk opens.
        Game.CheckAvatarTalkProgress(EnumRoomAvatar.HERO, null);
        Assert.Equal("Talk_Hero_1_1", UI.storyDialogCtrl.rows[0].locKey);
        Press();
        Info.postMode = EnumPostMode.FREE;
        // In free mode, clicking the heroine opens her free talk, and the room camera is held
        // still until the dialog closes.
        Click("Heroine");
        Assert.Equal("Free_HeroineTalk_1", UI.storyDialogCtrl.rows[0].locKey);
        Assert.False(Game.roomCtrl.CanMoveCamera);
        Press();
        Assert.True(Game.roomCtrl.CanMoveCamera);
    }

    [Fact]
    public void Missions_NewOnesAreShownAndKept_FoundOnesShownDone_NoEarthInFreeMode()
    {
        StartInRoom("One_1");
        SaveInfoManager.Instance.AddMissionGroup(0, "MG_1", false);
        SaveInfoManager.Instance.AddMissionGroup(0, "MG_S", false);
        // Two groups are added at level 0 and one at level 4. In free mode the level-4 group adds
        // no missions, while the three level-0 missions are shown, one line each, and kept.
        SaveInfoManager.Instance.AddMissionGroup(4, "MG_E", false);
        Info.postMode = EnumPostMode.FREE;
        bool done = false;
        Game.CheckMission(false, () => done = true);
        Assert.Equal(3, UI.missionCtrl.text.text.Split('\n').Length);
        Assert.Contains("AddSubMission:MG_S", AnalyticManager.Instance.events);
        Click("MissionClose");
        Assert.True(done);
        Assert.Equal(new[] { "M_1", "M_2", "M_S1" }, Info.missionInfos[0].Select(m => m.missionId));
        Assert.Empty(Info.missionInfos[4]);

        Collect("Exo_2");
        done = false;
        Game.CheckMission(true, () => done = true);
        // After Exo_2 is collected, only the mission it completes is shown, marked done.
        Assert.Equal("Done Find a planet of red sand [done]", UI.missionCtrl.text.text);
        Click("MissionClose");
        Assert.True(done);
        done = false;
        // A check with nothing new calls back without opening the mission panel.
        Game.CheckMission(true, () => done = true);
        Assert.True(done);
        Assert.False(UI.missionCtrl.gameObject.activeSelf);
    }

    [Fact]
    public void Reposition_IAPProducts_AndRoomInteraction()
    {
        StartInRoom("One_1");
        Game.UpdateIAPProduct(EnumProduct.Plant, true);
        Assert.True(Game.roomCtrl.products[EnumProduct.Plant]);
        Game.ResetAllIAPProduct();
        Assert.Empty(Game.roomCtrl.products);

        // A 100-pixel upward drag moves the rooms to position 1 after one frame.
        Host.Touch(TouchPhase.Began, new Vector2(0f, 0f));
        Host.Touch(TouchPhase.Moved, new Vector2(0f, 100f));
        Host.Step();
        Assert.Equal(1f, Game.roomCtrl.roomsPosY, 3);
        Game.SetRoomInteractionActive(false);
        // Disabling room interaction locks joystick and mouse input and turns off the camera
        // raycaster. A further drag and a click on the hero then do nothing.
        Assert.True(PlatformControllerManagerLocked());
        Host.Touch(TouchPhase.Moved, new Vector2(0f, 200f));
        Host.Step();
        Assert.Equal(1f, Game.roomCtrl.roomsPosY, 3);
        Click("Hero");
        Assert.False(UI.storyDialogCtrl.gameObject.activeSelf);
        Game.SetRoomInteractionActive(true);

        EnterSpace();
        GameScene.Steer(new Vector3(5f, 5f, 0f));
        Click("RepositionButton");
        // Reposition puts the main layer back at the origin after steering.
        Assert.Equal(Vector3.zero, Game.spaceCtrl.mainLayerPos);
        Assert.True(Game.SetNewLockTarget(Game.spaceCtrl.starPool[0]));
    }

    /// <summary>
    /// Input counts as locked when joystick and mouse input are held and the camera raycaster is
    /// off.
    /// </summary>
    static bool PlatformControllerManagerLocked()
    {
        return SolvoVik.Utilities.MultiPlatform.PlatformControllerManager.Instance.IsJoyStickMouseLocked && !CameraGroupController.Instance.isRaycaster;
    }

    [Fact]
    public void Lock_CooldownTurnsTheScanButtonOn_OnlyForTheLockedStar()
    {
        StartInRoom("One_1");
        StarBase star = Game.spaceCtrl.starPool[0], other = Game.spaceCtrl.starPool[1];
        Game.ResetLock();
        // Right after ResetLock a new target is refused until the reposition button is clicked.
        Assert.False(Game.SetNewLockTarget(star));
        Game.RepositionBtnClick();
        Assert.True(Game.SetNewLockTarget(star));
        int calls = 1;
        for (; !Game.CheckLockCoolDown(star); calls++) Assert.False(HUD.scanEnabled);
        Assert.Equal(51, calls); // one fixed step of 0.02 s a call: the 1 s lock time, then the first step below zero
        Assert.True(HUD.scanEnabled);
        // The cooldown finishes only for the locked star. Unlocking another star keeps the lock,
        // and unlocking the locked one clears it and turns scanning off.
        Assert.False(Game.CheckLockCoolDown(other));
        Game.CheckUnLockTarget(other);
        Assert.Same(star, Game.LockTarget);
        Game.CheckUnLockTarget(star);
        Assert.False(Game.HasLockTarget);
        Assert.False(HUD.scanEnabled);
    }
}
