/*
 * Keeps the player's saved game and options in memory and moves them to and from PlayerPrefs. A
 * new PlayerInfo starts with the first room, two opening progress flags and one empty collection
 * tab and mission list per mission level. Awake replaces these defaults with the stored JSON when
 * a key exists, and SaveGame writes both objects back. Every other method changes playerInfo in
 * memory only, so a change lasts across launches only once SaveGame runs after it. AddMissionGroup
 * with save set to true is the one caller of SaveGame here.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// One collected star, stored in its mission group's list.
/// </summary>
public class CollectionInfo
{
	/// <summary>
	/// GetCollectionInfo matches on this id to find a collected star.
	/// </summary>
	public string stardId;
	public string planetName;
	public string systemName;
	/// <summary>Shown in the room's receive sequence.</summary>
	public bool isShow;
}

public class MissionInfo
{
	public string missionId;
	public string starId;
	public bool isDone;
}

/// <summary>What the player has done: the saved game.</summary>
public class PlayerInfo
{
	/// <summary>
	/// These are the new-game defaults. When a save is loaded, the stored lists replace them rather
	/// than being added to them.
	/// </summary>
	public List<EnumGameProgress> progress = new List<EnumGameProgress> { EnumGameProgress.TUTORIAL_TITLE, EnumGameProgress.INTRO_CUTSCENE };
	public List<string> tutorialStarKeys = new List<string>();
	public List<string> storyReportIds = new List<string>();
	public string lastStoryId = string.Empty;
	public string lastStarId = string.Empty;
	public string currentRoom = ConstValue.FIRSTROOM_NAME;
	public List<string> rooms = new List<string> { ConstValue.FIRSTROOM_NAME };
	public string currentHeroTalk = string.Empty;
	public string currentHeroineTalk = string.Empty;
	public EnumMissionLevel currentMission = EnumMissionLevel.M1;
	public EnumPostMode postMode = EnumPostMode.NORMAL;
	public VoltageState roomVoltageState = VoltageState.STABLE;
	public AudioBGM.AudioCallType currentRoomBGM = AudioBGM.AudioCallType.BGM_ROOM_1;
	public AudioBGM.AudioCallType currentSpaceBGM = AudioBGM.AudioCallType.BGM_SPACE_1;
	/// <summary>One tab a mission level: mission group id, then the stars collected in it.</summary>
	public Dictionary<string, List<CollectionInfo>>[] collectionInfos = NewTabs<Dictionary<string, List<CollectionInfo>>>();
	public List<MissionInfo>[] missionInfos = NewTabs<List<MissionInfo>>();
	/// <summary>Scanned star id, then the name it was scanned under.</summary>
	public Dictionary<string, string> scanStars = new Dictionary<string, string>();
	/// <summary>Dead star id, then its system name.</summary>
	public Dictionary<string, string> deadStars = new Dictionary<string, string>();
	/// <summary>
	/// AddCollectionInfo raises this by one on each call.
	/// </summary>
	public int totalCollectionCount;
	/// <summary>
	/// CheckScan raises this only when a star id enters scanStars for the first time.
	/// </summary>
	public int findStarCount;
	public bool isFirstFreeMode = true;
	public bool canPlayFreeMode;
	public bool isFoundEarth;
	public bool isGetRedeem;

	/// <summary>
	/// Builds one new T for each EnumMissionLevel member, so a level's tab sits at (int)level. For
	/// example, an enum of three members gives three empty items at indices 0 to 2.
	/// </summary>
	static T[] NewTabs<T>() where T : new()
	{
		T[] tabs = new T[Enum.GetValues(typeof(EnumMissionLevel)).Length];
		for (int i = 0; i < tabs.Length; ++i)
			tabs[i] = new T();
		return tabs;
	}
}

public class OptionInfo
{
	public EnumDifficultyMode difficultyMode = EnumDifficultyMode.NORMAL;
}

/// <summary>
/// The saved game, kept in PlayerPrefs as JSON ("PlayerInfo", "OptionInfo"): read back when the
/// manager wakes, written by SaveGame.
/// </summary>
public class SaveInfoManager : TSRootBehaviour<SaveInfoManager>
{
	public PlayerInfo playerInfo;
	public OptionInfo optionInfo;

	/// <summary>
	/// Json.NET otherwise reuses the lists that the constructor already filled and appends the
	/// saved items to them. A loaded rooms list would then hold the first room twice.
	/// </summary>
	static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

	protected override void Awake()
	{
		base.Awake();
		// A missing key gives a fresh default object instead of a parse.
		playerInfo = PlayerPrefs.HasKey("PlayerInfo") ? JsonConvert.DeserializeObject<PlayerInfo>(PlayerPrefs.GetString("PlayerInfo"), jsonSettings) : new PlayerInfo();
		optionInfo = PlayerPrefs.HasKey("OptionInfo") ? JsonConvert.DeserializeObject<OptionInfo>(PlayerPrefs.GetString("OptionInfo"), jsonSettings) : new OptionInfo();
	}

	public void SaveGame()
	{
		PlayerPrefs.SetString("PlayerInfo", JsonConvert.SerializeObject(playerInfo));
		PlayerPrefs.SetString("OptionInfo", JsonConvert.SerializeObject(optionInfo));
		// Writes the preferences to storage now, without waiting for the app to quit.
		PlayerPrefs.Save();
	}

	public bool CheckProgress(EnumGameProgress progress)
	{
		return playerInfo.progress.Contains(progress);
	}

	public void AddProgress(EnumGameProgress progress)
	{
		// Keeps progress free of duplicates, so adding a flag twice has no effect.
		if (!playerInfo.progress.Contains(progress))
			playerInfo.progress.Add(progress);
	}

	public bool RemoveProgress(EnumGameProgress progress)
	{
		// Returns false when the flag was not present.
		return playerInfo.progress.Remove(progress);
	}

	public void AddRoom(string room)
	{
		if (!playerInfo.rooms.Contains(room))
			playerInfo.rooms.Add(room);
	}

	public CollectionInfo GetCollectionInfo(string starId)
	{
		// Searches every tab and group in order and returns the first match. It returns null when
		// the star was never collected.
		foreach (Dictionary<string, List<CollectionInfo>> tab in playerInfo.collectionInfos)
			foreach (List<CollectionInfo> group in tab.Values)
			{
				CollectionInfo info = group.Find(t => t.stardId == starId);
				if (info != null)
					return info;
			}
		return null;
	}

	/// <summary>The stars collected in the group (empty when none).</summary>
	public List<CollectionInfo> GetMissionGroupColleInfos(string missionGroup)
	{
		// Returns the stored list itself, so items added to it go into the save. For an unknown
		// group, the new empty list is not stored.
		foreach (Dictionary<string, List<CollectionInfo>> tab in playerInfo.collectionInfos)
			if (tab.ContainsKey(missionGroup))
				return tab[missionGroup];
		return new List<CollectionInfo>();
	}

	/// <summary>The collections the room has not shown yet.</summary>
	public bool GetNewCollections(out List<CollectionInfo> infos)
	{
		// infos is never null and gathers the unshown entries of all tabs. The method returns true
		// when at least one exists.
		infos = new List<CollectionInfo>();
		foreach (Dictionary<string, List<CollectionInfo>> tab in playerInfo.collectionInfos)
			foreach (List<CollectionInfo> group in tab.Values)
				infos.AddRange(group.FindAll(t => !t.isShow));
		return infos.Count > 0;
	}

	public bool CheckCollectionNew()
	{
		List<CollectionInfo> infos;
		return GetNewCollections(out infos);
	}

	public void AddCollectionInfo(StarGoogleData data, string planetName, string systemName)
	{
		// The group entry must exist before GetMissionGroupColleInfos runs. Without it, the new
		// entry would go into a list that is not stored.
		string group = data.missionData.missionGroup;
		if (!CheckMissionGroup(group))
			AddMissionGroup((int)SeriesConvertToMissionLevel(data.missionData.series), group, false);
		// There is no check for an already collected star, so a repeated call adds a second entry
		// and counts it again.
		GetMissionGroupColleInfos(group).Add(new CollectionInfo { stardId = data.starId, planetName = planetName, systemName = systemName });
		playerInfo.totalCollectionCount++;
		playerInfo.lastStarId = data.starId;
	}

	public void AddDeadInfo(StarBase starBase, string systemName)
	{
		// A repeated call overwrites the system name stored for the star.
		playerInfo.deadStars[starBase.starGoogleData.starId] = systemName;
	}

	/// <summary>The star is collected or recorded dead.</summary>
	public bool CheckOwnStarInfo(StarBase starBase)
	{
		string starId = starBase.starGoogleData.starId;
		return GetCollectionInfo(starId) != null || playerInfo.deadStars.ContainsKey(starId);
	}

	/// <summary>Records the scan under the name given; a star scanned the first time counts as found.</summary>
	public SubStarType CheckScan(StarBase starBase, string starName)
	{
		string starId = starBase.starGoogleData.starId;
		if (!playerInfo.scanStars.ContainsKey(starId))
			playerInfo.findStarCount++;
		playerInfo.scanStars[starId] = starName;

		// The result comes from the star table's type, not from the scan record. Both dead types
		// map to Dead.
		switch (starBase.starGoogleData.starType)
		{
			case EnumStarType.FoundSolar: return SubStarType.Solar;
			case EnumStarType.FoundLisa: return SubStarType.WildHeroine;
			case EnumStarType.Dead:
			case EnumStarType.DeadWithPlanet: return SubStarType.Dead;
			default: return SubStarType.Normal;
		}
	}

	/// <summary>The group is unlocked: it has a tab entry.</summary>
	public bool CheckMissionGroup(string missionGroup)
	{
		foreach (Dictionary<string, List<CollectionInfo>> tab in playerInfo.collectionInfos)
			if (tab.ContainsKey(missionGroup))
				return true;
		return false;
	}

	/// <summary>The mission's prerequisite (preMissionId) has its star collected, or it has none.</summary>
	public bool CheckMissionGroupPreMission(MissionData mission)
	{
		if (string.IsNullOrEmpty(mission.preMissionId))
			return true;
		// A prerequisite mission with no star row counts as not met.
		StarGoogleData star = GoogleDataLinker.Instance.starGoogleDataView.GetDataByMissionID(mission.preMissionId);
		return star != null && GetCollectionInfo(star.starId) != null;
	}

	public EnumMissionLevel SeriesConvertToMissionLevel(string series)
	{
		// series is 1-based text, so "1" gives index 0 and "2" gives index 1. int.Parse throws on
		// text that is not a number.
		return (EnumMissionLevel)(int.Parse(series) - 1);
	}

	public void AddMissionGroup(int missionLevel, string missionGroup, bool save)
	{
		// An existing group keeps its list and its collections. missionLevel is the tab index.
		if (!playerInfo.collectionInfos[missionLevel].ContainsKey(missionGroup))
			playerInfo.collectionInfos[missionLevel][missionGroup] = new List<CollectionInfo>();
		if (save)
			SaveGame();
	}

	/// <summary>The stored mission list of the level's tab.</summary>
	public List<MissionInfo> GetMissionTabList(EnumMissionLevel missionLevel)
	{
		// Returns the live list, so changes made to it are saved with the next SaveGame.
		return playerInfo.missionInfos[(int)missionLevel];
	}

	/// <summary>The avatars' talks follow the progression row reached.</summary>
	public void UpdateProgressAvataTalk(ProgressionEditor progress)
	{
		playerInfo.currentHeroTalk = progress.randomTalkHero;
		playerInfo.currentHeroineTalk = progress.randomTalkLisa;
	}
}
