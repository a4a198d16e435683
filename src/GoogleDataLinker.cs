using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A row of the star table.</summary>
public class StarGoogleData
{
	public string starId = string.Empty;
	public string starName = string.Empty;
	public string systemName = string.Empty;
	public EnumStarType starType;
	public string missionId = string.Empty;
	/// <summary>"T" for a star of the tutorial space, empty for the normal space.</summary>
	public string space = string.Empty;
	public float x;
	public float y;
	/// <summary>The mission this star completes (null when none).</summary>
	public MissionData missionData;
}

/// <summary>A row of the mission table.</summary>
public class MissionData
{
	public string missionId = string.Empty;
	public string missionGroup = string.Empty;
	public string missionTitle = string.Empty;
	/// <summary>The mission level's number, 1 for M1.</summary>
	public string series = string.Empty;
	public EnumStarGroup group;
	/// <summary>The mission whose star must be collected before this group unlocks (empty: none).</summary>
	public string preMissionId = string.Empty;
}

/// <summary>A row of the progression table: what a mission group's collected star count brings.</summary>
public class ProgressionEditor
{
	public string missionGroup = string.Empty;
	public int numOfStars;
	public string storyReportId = string.Empty;
	public string spaceStoryId = string.Empty;
	public string heroStayRoom = string.Empty;
	public string randomTalkHero = string.Empty;
	public string randomTalkLisa = string.Empty;
}

/// <summary>A row of the story table: one line of a story, or one trigger.</summary>
public class StoryReportData
{
	public string storyId = string.Empty;
	public EnumStoryReportType type;
	public string dialoguer = string.Empty;
	public string avatar = string.Empty;
	public string locKey = string.Empty;
	public string triggerEvent = string.Empty;
	public string eventId = string.Empty;
}

public class StarGoogleDataView
{
	public List<StarGoogleData> datas;

	public StarGoogleData GetData(string starId)
	{
		return datas.Find(t => t.starId == starId);
	}

	public StarGoogleData GetDataByMissionID(string missionId)
	{
		return datas.Find(t => t.missionId == missionId);
	}
}

public class ProgressionEditorView
{
	public List<ProgressionEditor> datas;

	public List<ProgressionEditor> GetProgressDatas()
	{
		return datas;
	}

	/// <summary>The group's rows in table order, or null when the group has none.</summary>
	public List<ProgressionEditor> GetProgressDatas(string missionGroup)
	{
		List<ProgressionEditor> list = datas.FindAll(t => t.missionGroup == missionGroup);
		return list.Count > 0 ? list : null;
	}

	/// <summary>The row whose room story is this story id.</summary>
	public ProgressionEditor GetProgressData(string storyId)
	{
		return datas.Find(t => t.storyReportId == storyId);
	}
}

public class StoryReportDataView
{
	public List<StoryReportData> datas;

	public bool ContainsData(string storyId)
	{
		return datas.Exists(t => t.storyId == storyId);
	}

	/// <summary>The story's rows in order, or null for an unknown story.</summary>
	public List<StoryReportData> GetDatas(string storyId)
	{
		List<StoryReportData> list = datas.FindAll(t => t.storyId == storyId);
		return list.Count > 0 ? list : null;
	}
}

public class MissionDataView
{
	public List<MissionData> datas;

	/// <summary>The first mission of the group, or null.</summary>
	public MissionData GetMissionDataByGroup(string missionGroup)
	{
		return datas.Find(t => t.missionGroup == missionGroup);
	}

	public List<MissionData> GetMissionGroupDatas(string missionGroup)
	{
		return datas.FindAll(t => t.missionGroup == missionGroup);
	}
}

/// <summary>
/// The game's tables (the design sheets), read from the tab-separated files in
/// Resources/GameData: a header row of field names, then one row a line.
/// </summary>
public class GoogleDataLinker : TSRootBehaviour<GoogleDataLinker>
{
	public StarGoogleDataView starGoogleDataView = new StarGoogleDataView();
	public ProgressionEditorView progressionEditorView = new ProgressionEditorView();
	public StoryReportDataView storyReportDataView = new StoryReportDataView();
	public MissionDataView missionDataView = new MissionDataView();

	protected override void Awake()
	{
		base.Awake();
		missionDataView.datas = Read<MissionData>("Missions");
		starGoogleDataView.datas = Read<StarGoogleData>("Stars");
		progressionEditorView.datas = Read<ProgressionEditor>("Progression");
		storyReportDataView.datas = Read<StoryReportData>("Stories");
		foreach (StarGoogleData star in starGoogleDataView.datas)
			star.missionData = missionDataView.datas.Find(t => t.missionId == star.missionId);
	}

	public static List<string[]> ReadRows(string table)
	{
		List<string[]> rows = new List<string[]>();
		TextAsset asset = Resources.Load<TextAsset>("GameData/" + table);
		foreach (string line in asset.text.Split('\n'))
		{
			string row = line.TrimEnd('\r');
			if (row.Trim().Length > 0)
				rows.Add(row.Split('\t'));
		}
		return rows;
	}

	private static List<T> Read<T>(string table) where T : new()
	{
		List<string[]> rows = ReadRows(table);
		List<T> list = new List<T>();
		for (int i = 1; i < rows.Count; ++i)
		{
			T item = new T();
			for (int c = 0; c < rows[0].Length && c < rows[i].Length; ++c)
			{
				FieldInfo field = typeof(T).GetField(rows[0][c]);
				string cell = rows[i][c].Trim();
				if (field.FieldType == typeof(string))
					field.SetValue(item, cell);
				else if (cell.Length > 0)
					field.SetValue(item, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, cell)
						: Convert.ChangeType(cell, field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
			}
			list.Add(item);
		}
		return list;
	}
}
