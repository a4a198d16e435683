using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The section of space (10 by 10 units) a scan was made in.</summary>
public class CoordinateInfo
{
	public int x;
	public int y;
}

public class StarBaseData
{
	public string starId;
	public string starKey;
	public Vector3 position;
}

/// <summary>
/// A star's lock: a star within lock range of the place shown asks GameController for the lock,
/// counts down its cooldown while it holds it, and lets it go when it leaves range.
/// </summary>
public class StarLockController : TSBehaviour
{
	public StarBase starBase;
	public bool isLocked;

	void FixedUpdate()
	{
		GameController game = GameController.Instance;
		SpaceController space = starBase.spaceCtrl;
		bool inRange = (starBase.starBaseData.position - space.mainLayerPos).magnitude <= space.lockRange;

		if (isLocked && game.LockTarget != starBase)
			isLocked = false;

		if (!isLocked)
		{
			if (inRange && !game.HasLockTarget && game.SetNewLockTarget(starBase))
				isLocked = true;
		}
		else if (!inRange)
		{
			isLocked = false;
			game.CheckUnLockTarget(starBase);
		}
		else
		{
			game.CheckLockCoolDown(starBase);
		}
	}

	public void UnLock()
	{
		isLocked = false;
	}
}

/// <summary>A star in space, made from a row of the star table.</summary>
public class StarBase : TSBehaviour
{
	public SpaceController spaceCtrl;
	public StarBaseData starBaseData;
	public StarGoogleData starGoogleData;
	public StarLockController starLockCtrl;
	/// <summary>The name shown over the star: the name it was scanned under, or "?".</summary>
	public string showName = "?";
	public bool isOwn;

	public bool CheckScanned()
	{
		PlayerInfo info = SaveInfoManager.Instance.playerInfo;
		return info.scanStars.ContainsKey(starGoogleData.starId) || info.tutorialStarKeys.Contains(starBaseData.starKey);
	}

	public void ResetStarName()
	{
		PlayerInfo info = SaveInfoManager.Instance.playerInfo;
		string name;
		if (info.scanStars.TryGetValue(starGoogleData.starId, out name))
			showName = name;
		else
			showName = info.tutorialStarKeys.Contains(starBaseData.starKey) ? starGoogleData.starName.ToLocalText() : "?";
	}

	public void ResetOwn()
	{
		isOwn = SaveInfoManager.Instance.CheckOwnStarInfo(this);
	}
}

/// <summary>
/// Space: the stars of the star table (the tutorial's or the normal ones) around the place shown
/// (mainLayerPos). Touch and keys from the engine's input are handed to the registered callbacks
/// and, while the camera may move, steer the place shown: the finger's offset from where the
/// touch began, or the arrow/WASD keys, give the direction.
/// </summary>
public class SpaceController : TSBehaviour
{
	public bool isTutorialSpace;
	public bool canMoveCamera;
	public Vector3 mainLayerPos;
	public float moveSpeed = 4f;
	public float lockRange = 0.5f;
	public List<StarBase> starPool = new List<StarBase>();
	public CoordinateInfo lastCoordinateInfo;
	public bool isDetectorEnable;
	/// <summary>The detector's find: the nearest star not yet scanned.</summary>
	public StarBase detectStar;
	public bool isShowHintSection;

	private Action<TouchPhase, Vector3> onUserTouch;
	private Action<TouchPhase, Vector3> onUserKeyboard;
	private Action<Vector3> onUpdateMainLayer;
	private Vector3 touchOrigin;
	private bool isKeyHeld;

	public void Init()
	{
		starPool = new List<StarBase>();
		foreach (StarGoogleData data in GoogleDataLinker.Instance.starGoogleDataView.datas)
		{
			if ((data.space == "T") != isTutorialSpace)
				continue;
			GameObject obj = new GameObject(data.starId);
			obj.transform.SetParent(cacheTrans);
			StarBase star = obj.AddComponent<StarBase>();
			star.spaceCtrl = this;
			star.starGoogleData = data;
			star.starBaseData = new StarBaseData { starId = data.starId, starKey = data.starId, position = new Vector3(data.x, data.y, 0f) };
			star.starLockCtrl = obj.AddComponent<StarLockController>();
			star.starLockCtrl.starBase = star;
			star.ResetStarName();
			star.ResetOwn();
			starPool.Add(star);
		}
	}

	// A callback registered again is kept once.
	public void RegisterUserTouchCallback(Action<TouchPhase, Vector3> cb) { onUserTouch -= cb; onUserTouch += cb; }
	public void DeregisterUserTouchCallback(Action<TouchPhase, Vector3> cb) { onUserTouch -= cb; }
	public void RegisterUserKeyboardCallback(Action<TouchPhase, Vector3> cb) { onUserKeyboard -= cb; onUserKeyboard += cb; }
	public void DeregisterUserKeyboardCallback(Action<TouchPhase, Vector3> cb) { onUserKeyboard -= cb; }
	public void RegisterUpdateMainLayerCallback(Action<Vector3> cb) { onUpdateMainLayer -= cb; onUpdateMainLayer += cb; }
	public void DeregisterUpdateMainLayerCallback(Action<Vector3> cb) { onUpdateMainLayer -= cb; }

	void Update()
	{
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			Vector3 pos = touch.position;
			if (touch.phase == TouchPhase.Began)
				touchOrigin = pos;
			else if (touch.phase == TouchPhase.Moved)
				Steer(pos - touchOrigin);
			if (onUserTouch != null)
				onUserTouch(touch.phase, pos);
		}

		Vector3 axis = new Vector3((Key(KeyCode.RightArrow, KeyCode.D) ? 1f : 0f) - (Key(KeyCode.LeftArrow, KeyCode.A) ? 1f : 0f),
			(Key(KeyCode.UpArrow, KeyCode.W) ? 1f : 0f) - (Key(KeyCode.DownArrow, KeyCode.S) ? 1f : 0f), 0f);
		bool isHeld = axis != Vector3.zero;
		if (isHeld || isKeyHeld)
		{
			if (isHeld)
				Steer(axis);
			if (onUserKeyboard != null)
				onUserKeyboard(isHeld ? (isKeyHeld ? TouchPhase.Moved : TouchPhase.Began) : TouchPhase.Ended, axis);
		}
		isKeyHeld = isHeld;

		if (isDetectorEnable)
		{
			detectStar = null;
			foreach (StarBase star in starPool)
				if (!star.CheckScanned() && (detectStar == null || Distance(star) < Distance(detectStar)))
					detectStar = star;
		}
	}

	private static bool Key(KeyCode a, KeyCode b)
	{
		return Input.GetKey(a) || Input.GetKey(b);
	}

	private float Distance(StarBase star)
	{
		return (star.starBaseData.position - mainLayerPos).magnitude;
	}

	private void Steer(Vector3 direction)
	{
		if (!canMoveCamera || direction.sqrMagnitude < 0.0001f)
			return;
		SetMainLayerPos(mainLayerPos + direction / direction.magnitude * moveSpeed * Time.deltaTime);
	}

	private void SetMainLayerPos(Vector3 pos)
	{
		mainLayerPos = pos;
		lastCoordinateInfo = new CoordinateInfo { x = Mathf.FloorToInt(pos.x / 10f), y = Mathf.FloorToInt(pos.y / 10f) };
		if (onUpdateMainLayer != null)
			onUpdateMainLayer(pos);
	}

	/// <summary>Back to the centre of space.</summary>
	public void ResetPosition()
	{
		SetMainLayerPos(Vector3.zero);
	}

	/// <summary>The stars show their names and owners again, with no lock.</summary>
	public void ResetSpace()
	{
		foreach (StarBase star in starPool)
		{
			star.ResetStarName();
			star.ResetOwn();
			star.starLockCtrl.UnLock();
		}
	}

	public void FreeAllStarPool()
	{
		foreach (StarBase star in starPool)
			Destroy(star.gameObject);
		starPool.Clear();
	}

	public void EnableDetector(bool enable)
	{
		isDetectorEnable = enable;
	}

	/// <summary>The detector is on once the player has it (ENABLE_DETECTOR).</summary>
	public void ResetDetectorEnable()
	{
		isDetectorEnable = SaveInfoManager.Instance.CheckProgress(EnumGameProgress.ENABLE_DETECTOR);
	}

	public void ResetDetector()
	{
		detectStar = null;
		ResetDetectorEnable();
	}

	public void CleanDetector()
	{
		detectStar = null;
		isDetectorEnable = false;
	}

	public void ResetHintSection(bool show)
	{
		isShowHintSection = show;
	}
}
