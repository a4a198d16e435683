/// <summary>
/// Fixed ids and keys. The story trigger texts are the triggerEvent and eventId texts of the
/// story table (Resources/GameData/Stories).
/// </summary>
public static class ConstValue
{
	// Story triggers (triggerEvent)
	public const string STORYTRIGGER_CUTSCENE = "Cutscene";
	/// <summary>
	/// These texts sit next to the triggerEvent cells, which GoogleDataLinker reads into
	/// StoryReportData as plain strings. A value and the cell it stands for must therefore be
	/// spelled and cased alike.
	/// </summary>
	public const string STORYTRIGGER_INGAMECUTSCENE = "InGameCutscene";
	public const string STORYTRIGGER_ROOM = "Room";
	public const string STORYTRIGGER_ROOMSTATE = "RoomState";
	public const string STORYTRIGGER_HEROINE_SHOW = "HeroineShow";
	public const string STORYTRIGGER_GOTOROOMTILE = "GotoRoomTile";
	public const string STORYTRIGGER_RESET_HEROPOS = "ResetHeroPos";
	public const string STORYTRIGGER_DETECTOR_TURNON = "DetectorTurnOn";
	public const string STORYTRIGGER_DETECTOR_TURNOFF = "DetectorTurnOff";
	public const string STORYTRIGGER_ROOMBGM_PLAY = "RoomBGMPlay";
	public const string STORYTRIGGER_SPACEBGM_PLAY = "SpaceBGMPlay";
	public const string STORYTRIGGER_CHANGEPANEL = "ChangePanel";
	public const string STORYTRIGGER_RATEUS = "RateUs";
	public const string STORYTRIGGER_GAMEPROGRESS = "GameProgress";
	public const string STORYTRIGGER_MISSIONGROUP = "MissionGroup";
	public const string STORYTRIGGER_MAINCAM_EFFECT = "MainCamEffect";
	public const string STORYTRIGGER_DEMO_END = "DemoEnd";
	public const string STORYTRIGGER_FREEMODE = "FreeMode";
	public const string SUBTRIGGER_CHECK_MISSION = "CheckMission";

	// GameProgress event ids (eventId)
	public const string SUBTRIGGER_MISSIONTUTORIAL = "MissionTutorial";
	/// <summary>
	/// eventId texts of the story table.
	/// </summary>
	public const string SUBTRIGGER_DETECTOR = "Detector";
	public const string SUBTRIGGER_FILTER = "Filter";
	public const string SUBTRIGGER_PAYWALL = "Paywall";
	public const string SUBTRIGGER_REMOTE_PAYWALL = "RemotePaywall";
	public const string SUBTRIGGER_FINALMISSION = "FinalMission";
	public const string SUBTRIGGER_UI_TARGET_SECTION = "UITargetSection";
	public const string SUBTRIGGER_UI_TARGET_ZONE = "UITargetZone";
	public const string SUBTRIGGER_ROOMMOVE_KEYBOARD_TUTORIAL = "RoomMoveKeyboardTutorial";
	public const string SUBTRIGGER_ROOMPROP_TUTORIAL = "RoomPropTutorial";

	// Stars, stories and rooms
	public const string EARTH_STARID = "Earth";
	/// <summary>
	/// Star ids in the form of the star table's starId column.
	/// </summary>
	public const string TUTORIAL_SCANFAIL_STARID = "Tut_1";
	public const string TUTORIAL_SCANSUCCESS_STARID = "Tut_3";
	public const string FREEMODE_STORYID = "Free_1";
	public const string FREEMODE_HEROTALK = "Free_HeroTalk";
	public const string FREEMODE_HEROINETALK = "Free_HeroineTalk";
	/// <summary>
	/// A room name kept as a plain string.
	/// </summary>
	public const string FIRSTROOM_NAME = "Room_Bridge";

	// Texts and images
	public const string SYSTEM_STAR_NAME = "SystemStarName";
	/// <summary>
	/// These two end in an underscore, so text joined after them reads as one key. For example,
	/// "M2" appended gives "LockMessage_M2".
	/// </summary>
	public const string LOCKEY_LOCKMESSAGE = "LockMessage_";
	public const string LOCKEY_UNLOCKMESSAGE = "UnlockMessage_";
	/// <summary>
	/// Avatar image names, again plain strings.
	/// </summary>
	public const string UNABLE_MISSION_AVATAR_IMG = "Avatar_Unable";
	public const string SYSTEM_AVATAR_IMG = "Avatar_System";

	// Default name numbers of found planets
	public const int TUTORIAL_EARTHLIKE_CNT = 1;
	/// <summary>
	/// The earth-like counts: 1 for the tutorial and 3 otherwise.
	/// </summary>
	public const int DEFAULT_EARTHLIKE_CNT = 3;
}
