using UnityEngine;

/// <summary>The game's music tracks; member names are the ones the story table plays.</summary>
public class AudioBGM
{
	public enum AudioCallType
	{
		BGM_INTRO_1,
		BGM_TUTORIAL,
		BGM_ROOM_1,
		BGM_ROOM_2,
		BGM_SPACE_1,
		BGM_SPACE_2,
		BGM_LAST,
	}
}

/// <summary>The music playing and the mixer snapshot (room, space, silent) in use.</summary>
public class AudioController : TSRootBehaviour<AudioController>
{
	public AudioBGM.AudioCallType nowBGM;
	public bool isRoomBGM;
	public EnumAudioSnapShot nowSnapshot = EnumAudioSnapShot.Silent;
	/// <summary>Transition times (seconds) of the snapshot changes.</summary>
	public float snapshot_RoomToSilent = 0.3f;
	public float snapshot_SilentToRoom = 1f;
	public float snapshot_SpaceToSilent = 0.3f;
	public float snapshot_SilentToSpace = 1f;

	public void PlayBGM(AudioBGM.AudioCallType bgm, bool isRoom, float fadeTime)
	{
		nowBGM = bgm;
		isRoomBGM = isRoom;
	}

	public void PlayRoomBGMByTriggerEvent(AudioBGM.AudioCallType bgm)
	{
		PlayBGM(bgm, true, 0.5f);
	}

	public void PlaySpaceBGMByTriggerEvent(AudioBGM.AudioCallType bgm)
	{
		PlayBGM(bgm, false, 0.5f);
	}

	public void ChangeSnapshot(EnumAudioSnapShot snapshot, float transition = 0f)
	{
		nowSnapshot = snapshot;
	}

	/// <summary>The room comes in with the room music the save holds.</summary>
	public void ChangeAudio_LoadingToRoom()
	{
		PlayBGM(SaveInfoManager.Instance.playerInfo.currentRoomBGM, true, 0.5f);
		ChangeSnapshot(EnumAudioSnapShot.Room, snapshot_SilentToRoom);
	}
}
