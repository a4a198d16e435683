using System.Collections.Generic;

/// <summary>
/// Leaderboards and achievements (a plain stand-in for the platform's service): records the scores
/// and achievements it is sent.
/// </summary>
public class SocialController : TSRootBehaviour<SocialController>
{
	public List<string> achievements = new List<string>();
	public List<string> reports = new List<string>();

	public void ReportScore(EnumGameCenterLeaderBoardId id, int score)
	{
		reports.Add(id + ":" + score);
	}

	public void ReportCompleteZone(EnumMissionLevel missionLevel) { reports.Add("CompleteZone:" + missionLevel); }

	public void ReportSubMissionComplete(MissionData mission) { reports.Add("SubMissionComplete:" + mission.missionId); }

	/// <summary>Collection and scan counts reached.</summary>
	public void CheckAchievementStarScan()
	{
		PlayerInfo info = SaveInfoManager.Instance.playerInfo;
		Unlock("Collect_" + info.totalCollectionCount);
		Unlock("Scan_" + info.findStarCount);
	}

	public void CheckAchievementStarScan(SubStarType subStarType) { Unlock("ScanType_" + subStarType); }

	public void CheckAchievementStarScan(CoordinateInfo coordinateInfo) { Unlock("Section_" + coordinateInfo.x + ":" + coordinateInfo.y); }

	private void Unlock(string achievement)
	{
		if (!achievements.Contains(achievement))
			achievements.Add(achievement);
	}
}
