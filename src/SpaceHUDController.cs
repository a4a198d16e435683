using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The HUD's move control: the way the player is steering now.</summary>
public class NavMoveController
{
	public bool isMoving;
	public Vector3 direction;

	public void OnTutorialTouchMove(TouchPhase phase, Vector3 pos) { Move(phase, pos); }
	public void OnTutorialKeyboardMove(TouchPhase phase, Vector3 axis) { Move(phase, axis); }
	public void OnUserTouchMove(TouchPhase phase, Vector3 pos) { Move(phase, pos); }
	public void OnUserKeyboardMove(TouchPhase phase, Vector3 axis) { Move(phase, axis); }

	private void Move(TouchPhase phase, Vector3 value)
	{
		isMoving = phase == TouchPhase.Moved;
		direction = value;
	}
}

/// <summary>The HUD's dial: the coordinates of the place in space shown.</summary>
public class NavDialController
{
	public Vector3 coordinate;

	public void OnSpaceMainLayerPosUpdate(Vector3 pos) { coordinate = pos; }
}

public class TargetUnlockBase
{
	/// <summary>The target filter plays its unlock effect when next shown.</summary>
	public bool isShowUnlock;
}

/// <summary>The HUD's target filters and the section of space shown (10 by 10 units a section).</summary>
public class HUDTargetController
{
	public TargetUnlockBase filterBase = new TargetUnlockBase();
	public TargetUnlockBase sectionBase = new TargetUnlockBase();
	public TargetUnlockBase zoneBase = new TargetUnlockBase();
	public string section = string.Empty;

	public void OnSpaceMainLayerPosUpdate(Vector3 pos)
	{
		section = Mathf.FloorToInt(pos.x / 10f) + ":" + Mathf.FloorToInt(pos.y / 10f);
	}
}

public class HUDDetectorController
{
	public EnumHUDDetector mode;

	public void ShowDetector(EnumHUDDetector detectorMode) { mode = detectorMode; }
}

/// <summary>
/// The space HUD: scan, reposition, missions and back-to-room buttons, the move-tutorial counter
/// and the in-game tutorial notes. Its buttons call GameController.
/// </summary>
public class SpaceHUDController : TSBehaviour
{
	public NavMoveController navMoveCtrl = new NavMoveController();
	public NavDialController navDialCtrl = new NavDialController();
	public HUDTargetController targetCtrl = new HUDTargetController();
	public HUDDetectorController detectorCtrl = new HUDDetectorController();
	public GameObject teachScanBtnTutorial;
	public GameObject teachScanBtnTutorialPC;
	public Action RepositionBtnClick;
	public EnumTutorialLv tutorialLv = EnumTutorialLv.MAX;
	public Text counter;
	public Text gameTutorial;
	public Button scanBtn;
	public Button[] buttons;
	public bool scanEnabled, isScanned, isShowMissionTutorial, isHotEffect;
	private bool isInteractable = true;
	private Action onGameTutorialEnd;

	void Awake()
	{
		teachScanBtnTutorial = TSUI.Panel("TeachScanBtnTutorial", cacheTrans, true);
		teachScanBtnTutorialPC = TSUI.Panel("TeachScanBtnTutorialPC", cacheTrans, true);
		counter = TSUI.Label("Counter", cacheTrans);
		gameTutorial = TSUI.Label("GameTutorial", cacheTrans);
		TSUI.Button("TutorialNext", gameTutorial.transform, () => onGameTutorialEnd());
		gameTutorial.gameObject.SetActive(false);
		scanBtn = TSUI.Button("ScanButton", cacheTrans, () => GameController.Instance.ScanStar());
		buttons = new[]
		{
			scanBtn,
			TSUI.Button("RepositionButton", cacheTrans, () =>
			{
				GameController.Instance.RepositionBtnClick();
				if (RepositionBtnClick != null)
					RepositionBtnClick();
			}),
			TSUI.Button("MissionButton", cacheTrans, () => GameController.Instance.CheckMission(false, null)),
			TSUI.Button("BackRoomButton", cacheTrans, () => GameController.Instance.BackRoom()),
		};
		SetScanButton(false, false);
	}

	/// <summary>Shows the HUD for a tutorial stage, or the normal HUD (MAX) with its missions and way back.</summary>
	public void Show(bool show, EnumTutorialLv lv)
	{
		tutorialLv = lv;
		cacheGameObj.SetActive(show);
		// The tutorial shows each button from the stage that teaches it.
		buttons[0].gameObject.SetActive(lv >= EnumTutorialLv.SCAN);
		buttons[1].gameObject.SetActive(lv != EnumTutorialLv.MOVE);
		buttons[2].gameObject.SetActive(lv == EnumTutorialLv.MAX);
		buttons[3].gameObject.SetActive(lv == EnumTutorialLv.MAX);
		counter.gameObject.SetActive(lv == EnumTutorialLv.MOVE);
	}

	public bool IsInteractable
	{
		set
		{
			isInteractable = value;
			foreach (Button button in buttons)
				button.interactable = value;
			SetScanButton(scanEnabled, isScanned);
		}
	}

	public void SetScanButton(bool enable, bool scanned)
	{
		scanEnabled = enable;
		isScanned = scanned;
		scanBtn.interactable = enable && isInteractable;
	}

	public void SetCounterAlpha(float alpha)
	{
		counter.color = new Color(1f, 1f, 1f, alpha);
	}

	public void SetCounterText(float seconds)
	{
		counter.text = Mathf.Max(0f, seconds).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>Shows the in-game tutorial's note; the player's press of its button ends it.</summary>
	public void StartGameTutorial(EnumGameProgress progress, Action onEnd)
	{
		onGameTutorialEnd = onEnd;
		gameTutorial.text = ("Tutorial_" + progress).ToLocalText();
		gameTutorial.gameObject.SetActive(true);
	}

	public void EndGameTutorial(EnumGameProgress progress)
	{
		gameTutorial.gameObject.SetActive(false);
	}

	public void ResetInGameTutorialUI()
	{
		gameTutorial.gameObject.SetActive(false);
		isShowMissionTutorial = false;
	}

	public void ShowMissionTutorial(bool show)
	{
		isShowMissionTutorial = show;
	}

	public void EnableHUDHotEffect()
	{
		isHotEffect = true;
	}

	public void ResetHUDTarget()
	{
		targetCtrl.section = string.Empty;
	}
}
