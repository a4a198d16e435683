/// <summary>Progress flags kept in the save (SaveInfoManager.CheckProgress/AddProgress/RemoveProgress).</summary>
public enum EnumGameProgress
{
	TUTORIAL_TITLE,
	INTRO_CUTSCENE,
	TUTORIAL_SCAN_AGAIN,
	TUTORIAL_ROOMHUD,
	TUTORIAL_MISSION,
	TUTORIAL_DETECTOR,
	TUTORIAL_FILTER,
	TUTORIAL_SPACEMOVE,
	TUTORIAL_ROOMMOVE_KEYBOARD,
	TUTORIAL_ROOMPROP,
	HINT_MISSION,
	HINT_SECTION,
	HINT_FIRSTSTAR,
	HINT_NAI_DIAL,
	HINT_TARGET_SECTION,
	ENABLE_DETECTOR,
	ENABLE_FILTER,
	ENABLE_BLACKOUT,
	HEROINE_SHOW,
	PAYWALL,
	REMOTE_PAYWALL,
	FINAL_MISSION,
	UI_TARGET_SECTION,
	UI_TARGET_ZONE,
}

/// <summary>Stages of the first-launch space tutorial, in order. MAX is the normal HUD.</summary>
public enum EnumTutorialLv { MOVE, REPOSITION, SCAN, SCAN_AGAIN, SCAN_SUCCESS, MAX }

/// <summary>Member names are the slide cutscene names.</summary>
public enum EnumSlideName { Slide_History, Slide_Location, Slide_Intro, Slide_Credit }

public enum EnumAudioSnapShot { Room, Space, Silent }

public enum EnumPostMode { NORMAL, FREE }

public enum EnumHUDDetector { NORMAL, TUTORIALENTRY }

public enum EnumDifficultyMode { NORMAL, VERY_EASY }

/// <summary>The mission levels; a level's value is its mission tab.</summary>
public enum EnumMissionLevel { M1, M2, M3, M4, M5 }

public enum EnumRoomAvatar { HERO, HEROINE, PET }

public enum EnumStoryReportType { DIALOGUE, ITEM, NOTE, SPACEDIALOG, SKIP }

public enum EnumDialogTransferIcon { disable, main, sub, iap }

/// <summary>Member names are the in-game cutscene ids the story table uses.</summary>
public enum EnumRoomCutscene { HeroWakeUp, ShipShake }

public enum EnumStarGroup { Main, Sub, Iap }

public enum EnumStarType { Unknown, Exoplanet, FoundSolar, FoundLisa, Dead, DeadWithPlanet }

public enum EnumGameCenterLeaderBoardId { Leaderboard_Collection, Leaderboard_TotalScan }

public enum EnumProduct { Telescope, Plant }

public enum VoltageState { STABLE, WEAK, UNSTABLE, ALERT, BLACKOUT, MEMORY }

public enum SubStarType { Normal, Solar, WildHeroine, Dead }
