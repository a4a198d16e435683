/*
 * Records analytics events as strings in a public list rather than sending them anywhere. Each
 * public method passes a fixed event name and at most one value to Send. Send appends one entry
 * per call to events, so the list holds the calls in order and can be read back.
 */
using System.Collections.Generic;

/// <summary>The game's analytics: records every event it is sent ("name:value").</summary>
public class AnalyticManager : TSRootBehaviour<AnalyticManager>
{
	public List<string> events = new List<string>();

	private void Send(string eventName, object value = null)
	{
		// A null value records only the name, so SendGameMissionEnd() gives "GameMissionEnd" and
		// SendFoundStar("S1") gives "FoundStar:S1". An enum value is written by name, e.g.
		// "CompleteZone:M2".
		events.Add(value == null ? eventName : eventName + ":" + value);
	}

	public void LogFbEventStory(string id) { Send("FbEventStory", id); }
	public void SendAddSubMission(string missionGroup) { Send("AddSubMission", missionGroup); }
	public void SendEndScreen() { Send("EndScreen"); }
	public void SendFoundStar(string starId) { Send("FoundStar", starId); }
	public void SendGameMissionEnd(string id = null) { Send("GameMissionEnd", id); }
	public void SendGameMissionFound() { Send("GameMissionFound"); }
	public void SendGameMissionStart(string id) { Send("GameMissionStart", id); }
	public void SendGameTalkStart(string id) { Send("GameTalkStart", id); }
	public void SendGameTalkEnd(string id) { Send("GameTalkEnd", id); }
	/// <summary>
	/// The recorded name drops the SendGoogleEvent_ part of the method name.
	/// </summary>
	public void SendGoogleEvent_CompleteIntro() { Send("CompleteIntro"); }
	public void SendGoogleEvent_CompleteZone(EnumMissionLevel missionLevel) { Send("CompleteZone", missionLevel); }
	public void SendHintMission(string storyId) { Send("HintMission", storyId); }
	public void SendProgressionStart(string id) { Send("ProgressionStart", id); }
	public void SendProgressionComplete(string id) { Send("ProgressionComplete", id); }
	public void SendRoomProp(string id) { Send("RoomProp", id); }
	public void SendScanDead() { Send("ScanDead"); }
	public void SendScanSolar(string starId) { Send("ScanSolar", starId); }
}
