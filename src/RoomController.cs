using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>One room of the ship's room stack.</summary>
public class RoomTileBase : TSBehaviour
{
	public string roomName;
	/// <summary>Where the camera looks when the room is shown in a dialogue.</summary>
	public Vector3 roomTileCameraPos;
}

/// <summary>The room's space terminal: each animation runs for its time, then calls back.</summary>
public class RoomSpaceTerminalController : TSBehaviour
{
	public string state = "Idle";
	public float animationTime = 1f;

	public void PreSetSpaceTerminalFirstLaunch() { state = "FirstLaunchReady"; }
	public void SpaceTerminalFirstLaunch(Action cb) { Play("FirstLaunch", 2f * animationTime, cb); }
	public void SpaceTerminalNormalLaunch(Action cb) { Play("NormalLaunch", animationTime, cb); }
	/// <summary>The terminal takes the player up to space: the screen fades to black with it.</summary>
	public void SpaceTerminalUp(Action cb)
	{
		UIRootController.Instance.FadeToBlack(true, animationTime, null);
		Play("Up", animationTime, cb);
	}

	/// <summary>Back from space with new finds: the screen fades in from black with it.</summary>
	public void SpaceTerminalDown(Action cb)
	{
		UIRootController.Instance.FadeToBlack(false, animationTime, null);
		Play("Down", animationTime, cb);
	}

	/// <summary>Back from space: the screen fades in from black with it.</summary>
	public void SpaceTerminalBack(Action cb)
	{
		UIRootController.Instance.FadeToBlack(false, animationTime, null);
		Play("Back", animationTime, cb);
	}
	public void SpaceTerminalReceive(Action cb) { Play("Receive", animationTime, cb); }

	private void Play(string animation, float time, Action cb)
	{
		state = animation;
		StartCoroutine(TSUtil.WaitForSeconds(time, () =>
		{
			state = "Idle";
			cb();
		}));
	}
}

/// <summary>
/// The room scene: the stack of room tiles the camera moves along, where the heroes and the pet
/// stay, the room cutscenes, the IAP products on show, and the player's room interaction (drag to
/// move along the rooms, tap the heroes to talk).
/// </summary>
public class RoomController : TSBehaviour
{
	public List<RoomTileBase> roomTiles = new List<RoomTileBase>();
	public RoomSpaceTerminalController roomSpaceTerminalCtrl;
	public bool isMove;
	public bool isCameraStandby;
	public float roomsPosY;
	public RoomTileBase nowRoomTile;
	public string heroesRoom = string.Empty;
	public string petRoom = string.Empty;
	public bool isHeroineShow;
	public string roomsAniState = string.Empty;
	public string nowCutscene = string.Empty;
	public float cutsceneTime = 2f;
	public string avatarsAnimation = "Idle";
	public Dictionary<EnumProduct, bool> products = new Dictionary<EnumProduct, bool>();
	public bool CanMoveCamera { get; set; }
	private Action<Vector3> onCameraMove;

	public void RegisterCameraMove(Action<Vector3> cb) { onCameraMove += cb; }
	public void DeregisterCameraMove(Action<Vector3> cb) { onCameraMove -= cb; }

	void Update()
	{
		if (CanMoveCamera && Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
			SetRoomsPosY(roomsPosY + Input.GetTouch(0).deltaPosition.y * 0.01f);
	}

	private void SetRoomsPosY(float y)
	{
		roomsPosY = y;
		if (onCameraMove != null)
			onCameraMove(new Vector3(0f, y, 0f));
	}

	public RoomTileBase GetShowRoomTile(string name)
	{
		return roomTiles.Find(t => t.roomName == name);
	}

	/// <summary>Moves the room stack to y over the duration, so the tile is on screen, then calls back.</summary>
	public void MoveRoomsToPosY(float y, RoomTileBase tile, float duration, Action callback)
	{
		StartCoroutine(MoveRooms(y, tile, duration, callback));
	}

	private IEnumerator MoveRooms(float y, RoomTileBase tile, float duration, Action callback)
	{
		isMove = true;
		float from = roomsPosY;
		for (float t = 0f; t < duration; t += Time.deltaTime)
		{
			SetRoomsPosY(Mathf.Lerp(from, y, t / duration));
			yield return null;
		}
		SetRoomsPosY(y);
		nowRoomTile = tile;
		isMove = false;
		callback();
	}

	/// <summary>
	/// Plays the room's opening when it is the room on screen, and calls back after it; returns
	/// false (no opening, no callback) when the room is not on screen.
	/// </summary>
	public bool OpenRoom(string room, Action callback)
	{
		if (nowRoomTile == null || nowRoomTile.roomName != room)
			return false;
		StartCoroutine(TSUtil.WaitForSeconds(cutsceneTime, callback));
		return true;
	}

	/// <summary>The heroes move to the room if it is open; false when it is not.</summary>
	public bool SetHerosStayRoom(string room)
	{
		if (!SaveInfoManager.Instance.playerInfo.rooms.Contains(room))
			return false;
		heroesRoom = room;
		return true;
	}

	public void ResetPetStayRoom()
	{
		petRoom = heroesRoom;
	}

	public void ChekHeroineProjection()
	{
		isHeroineShow = SaveInfoManager.Instance.CheckProgress(EnumGameProgress.HEROINE_SHOW);
	}

	/// <summary>The rooms show the ship's voltage and which rooms are open.</summary>
	public void ShowRoomsAniState()
	{
		PlayerInfo info = SaveInfoManager.Instance.playerInfo;
		roomsAniState = info.roomVoltageState + " " + string.Join(",", info.rooms);
	}

	public void PlayRoomCutscene(EnumRoomCutscene id, Action callback)
	{
		nowCutscene = id.ToString();
		StartCoroutine(TSUtil.WaitForSeconds(cutsceneTime, () =>
		{
			nowCutscene = string.Empty;
			callback();
		}));
	}

	public void ResetRoom()
	{
		isMove = false;
		ShowRoomsAniState();
	}

	public void ResetAvatarsAnimation()
	{
		avatarsAnimation = "Idle";
	}

	public void EnableCameraStandby(bool enable)
	{
		isCameraStandby = enable;
	}

	public void UpdateProduct(EnumProduct product, bool isEquip)
	{
		products[product] = isEquip;
	}

	public void ResetIAPProduct()
	{
		products.Clear();
	}

	/// <summary>The player taps a hero: while the room takes input, the hero talks.</summary>
	public void OnAvatarClick(EnumRoomAvatar avatar)
	{
		if (!CanMoveCamera)
			return;
		GameController.Instance.SetRoomInteractionActive(false);
		GameController.Instance.CheckAvatarTalkProgress(avatar, () => GameController.Instance.SetRoomInteractionActive(true));
	}
}
