/*
 * Builds the screen's UI from code and runs it. TSUI makes named GameObjects under a parent and
 * adds a Text, Button or other component to them. Each panel controller owns one panel, fills its
 * text, and keeps a callback that the player's button press runs. UIRootController is reached
 * through TSRootBehaviour's Instance; it creates every panel in its Awake and passes the game's
 * calls on to them. Fades and timed labels run as coroutines on Time.deltaTime and call back when
 * they end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Makes the UI's objects: panels, texts, and buttons the player presses by name.</summary>
public static class TSUI
{
	/// <summary>
	/// Panels start hidden unless active is passed; Label and Button pass true, so their controls
	/// show whenever their parent does.
	/// </summary>
	public static GameObject Panel(string name, Transform parent, bool active = false)
	{
		GameObject obj = new GameObject(name);
		obj.transform.SetParent(parent);
		obj.SetActive(active);
		return obj;
	}

	/// <summary>A hidden panel with its component, made awake.</summary>
	public static T Widget<T>(string name, Transform parent) where T : Component
	{
		// The panel is active when the component is added, so the component's Awake runs at once
		// and builds its own children before the panel is hidden.
		T widget = Panel(name, parent, true).AddComponent<T>();
		widget.gameObject.SetActive(false);
		return widget;
	}

	public static Text Label(string name, Transform parent)
	{
		return Panel(name, parent, true).AddComponent<Text>();
	}

	public static Button Button(string name, Transform parent, Action onClick)
	{
		Button button = Panel(name, parent, true).AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}
}

/// <summary>
/// Story dialogue: shows its rows one at a time (speaker and localized text) and calls back after
/// the player has pressed its next button on the last row.
/// </summary>
public class UIDialogController : TSBehaviour
{
	public Text text;
	public List<StoryReportData> rows;
	public int index;
	public EnumDialogTransferIcon transferIcon;
	private Action onClose;

	/// <summary>
	/// Must be called before Show, since ShowRow writes into the label made here and this class has
	/// no Awake to make it.
	/// </summary>
	public void Init(string nextButtonName)
	{
		text = TSUI.Label("Text", cacheTrans);
		TSUI.Button(nextButtonName, cacheTrans, Next);
	}

	/// <summary>
	/// The list needs at least one row, because ShowRow reads rows[index] as soon as the panel
	/// opens.
	/// </summary>
	public void Show(List<StoryReportData> list, Action callback, EnumDialogTransferIcon icon)
	{
		rows = list;
		index = 0;
		onClose = callback;
		transferIcon = icon;
		cacheGameObj.SetActive(true);
		ShowRow();
	}

	private void ShowRow()
	{
		StoryReportData row = rows[index];
		text.text = row.dialoguer + ": " + row.locKey.ToLocalText();
	}

	private void Next()
	{
		// With 3 rows, the first two presses show rows 1 and 2; the third press makes index 3,
		// which hides the panel and calls back.
		if (++index < rows.Count)
		{
			ShowRow();
			return;
		}
		cacheGameObj.SetActive(false);
		// The callback is taken and cleared before it runs, so a new Show made from inside it
		// keeps its own callback.
		Action callback = onClose;
		onClose = null;
		if (callback != null)
			callback();
	}
}

/// <summary>A star's report: its names, which the player may change before confirming.</summary>
public class UIStarReportController : TSBehaviour
{
	public Text text;
	public StarGoogleData data;
	public string planetName;
	public string systemName;
	/// <summary>A new find: the player names the planet and its system.</summary>
	public bool isEditable;
	private Action<string, string> onClose;

	/// <summary>
	/// Runs when TSUI.Widget adds the component, before Show, so the label and confirm button exist
	/// by then.
	/// </summary>
	void Awake()
	{
		text = TSUI.Label("Text", cacheTrans);
		TSUI.Button("ReportConfirm", cacheTrans, Confirm);
	}

	public void Show(StarGoogleData starData, string planet, string system, bool editable, Action<string, string> callback)
	{
		data = starData;
		planetName = planet;
		systemName = system;
		isEditable = editable;
		onClose = callback;
		cacheGameObj.SetActive(true);
		// Fills the text on the frame the report opens; Unity then calls Update each frame while
		// the report is active, so later changes to the names show too.
		Update();
	}

	/// <summary>
	/// Runs only while the object is active, and Show sets data before activating it, so data is
	/// set whenever this runs.
	/// </summary>
	void Update()
	{
		text.text = string.Format("{0} ({1})  planet: {2}  system: {3}", data.starName.ToLocalText(), data.starType, planetName, systemName);
	}

	/// <summary>
	/// Passes back the names as they stand at the moment of the press.
	/// </summary>
	private void Confirm()
	{
		cacheGameObj.SetActive(false);
		Action<string, string> callback = onClose;
		onClose = null;
		if (callback != null)
			callback(planetName, systemName);
	}
}

/// <summary>A list panel with one close button (missions, results): shows its lines, calls back on close.</summary>
public class UIListController : TSBehaviour
{
	public Text text;
	private Action onClose;

	public void Init(string closeButtonName)
	{
		text = TSUI.Label("Text", cacheTrans);
		// The player's close button passes true, so only a press, not ForceCloseMissionDialog,
		// runs the callback.
		TSUI.Button(closeButtonName, cacheTrans, () => Close(true));
	}

	public void Show(IEnumerable<string> lines, Action callback)
	{
		// Each line goes on its own text row; an empty sequence leaves the text empty.
		text.text = string.Join("\n", lines);
		onClose = callback;
		cacheGameObj.SetActive(true);
	}

	/// <summary>Closes the panel; only the player's close calls back.</summary>
	public void Close(bool callBack)
	{
		// The callback is cleared even when it is not run, so a forced close drops it for good.
		cacheGameObj.SetActive(false);
		Action callback = onClose;
		onClose = null;
		if (callBack && callback != null)
			callback();
	}
}

/// <summary>The ending's results: what the player found.</summary>
public class UIResultsController : UIListController
{
	public void Show(Action callback)
	{
		// The counts are read when the panel opens; later changes to them are not shown.
		PlayerInfo info = SaveInfoManager.Instance.playerInfo;
		Show(new[] { "Results".ToLocalText(), "Collected: " + info.totalCollectionCount, "Stars found: " + info.findStarCount }, callback);
	}
}

/// <summary>A full-screen notice with a title, a message and an OK button.</summary>
public class UINotificationFullController : TSBehaviour
{
	public class Setting
	{
		public string TitleLocalKey;
		public string MessageLocalKey;
		public string OkLocalKey;
		public Action OnOkClick;
		public Action ShowCallback;
		public Action EndCallback;
	}

	public Text text;
	private Setting nowSetting;

	void Awake()
	{
		text = TSUI.Label("Text", cacheTrans);
		TSUI.Button("NotificationOk", cacheTrans, Ok);
	}

	public void Show(Setting setting)
	{
		nowSetting = setting;
		// Title, message and OK label go on three lines, with the OK label in brackets.
		text.text = setting.TitleLocalKey.ToLocalText() + "\n" + setting.MessageLocalKey.ToLocalText() + "\n[" + setting.OkLocalKey.ToLocalText() + "]";
		cacheGameObj.SetActive(true);
		if (setting.ShowCallback != null)
			setting.ShowCallback();
	}

	private void Ok()
	{
		// OnOkClick runs before EndCallback, and both run after the notice is hidden.
		Setting setting = nowSetting;
		cacheGameObj.SetActive(false);
		if (setting.OnOkClick != null)
			setting.OnOkClick();
		if (setting.EndCallback != null)
			setting.EndCallback();
	}
}

/// <summary>
/// The screen's UI: the fade panel, the touch block, the space and room HUDs, the dialogues,
/// star reports, mission lists, results and notices. Fades and animations run on the engine's
/// clock and then call back; dialogues and reports call back when the player presses their button.
/// </summary>
public class UIRootController : TSRootBehaviour<UIRootController>
{
	public Image changePanel;
	public GameObject touchBlock;
	public GameObject loader;
	public GameObject roomHUD;
	public bool roomHUDCollectionNew;
	public bool roomHUDHaveNewCollect;
	public bool isGlitch;
	public UIDialogController storyDialogCtrl;
	public UIDialogController spaceDialogCtrl;
	public Text realTimeDialogue;
	public Text scanAnimation;
	public UIStarReportController starReportCtrl;
	public UIListController missionCtrl;
	public UIResultsController uiResultsCtrl;
	public UINotificationFullController notificationFullCtrl;
	public SpaceHUDController spaceHUDCtrl;
	public float scanAnimationTime = 2f;

	protected override void Awake()
	{
		// Sets Instance first, so calls made while the panels are being built already reach this
		// controller.
		base.Awake();
		// The fade panel starts active but clear, so it can be faded in without being shown first.
		changePanel = TSUI.Panel("ChangePanel", cacheTrans, true).AddComponent<Image>();
		changePanel.color = Color.clear;
		touchBlock = TSUI.Panel("TouchBlock", cacheTrans);
		// The loader stays up until UILoaderEnd hides it.
		loader = TSUI.Panel("Loader", cacheTrans, true);
		roomHUD = TSUI.Panel("RoomHUD", cacheTrans);
		TSUI.Button("EnterSpace", roomHUD.transform, () => GameController.Instance.EnterSpace());
		storyDialogCtrl = TSUI.Widget<UIDialogController>("StoryDialog", cacheTrans);
		// Init comes right after Widget because the dialogue builds its label and next button only
		// there.
		storyDialogCtrl.Init("DialogNext");
		spaceDialogCtrl = TSUI.Widget<UIDialogController>("SpaceDialog", cacheTrans);
		spaceDialogCtrl.Init("SpaceDialogNext");
		realTimeDialogue = TSUI.Label("RealTimeDialogue", cacheTrans);
		scanAnimation = TSUI.Label("ScanAnimation", cacheTrans);
		scanAnimation.gameObject.SetActive(false);
		starReportCtrl = TSUI.Widget<UIStarReportController>("StarReport", cacheTrans);
		missionCtrl = TSUI.Widget<UIListController>("MissionDialog", cacheTrans);
		missionCtrl.Init("MissionClose");
		uiResultsCtrl = TSUI.Widget<UIResultsController>("Results", cacheTrans);
		uiResultsCtrl.Init("ResultsConfirm");
		notificationFullCtrl = TSUI.Widget<UINotificationFullController>("NotificationFull", cacheTrans);
		spaceHUDCtrl = TSUI.Widget<SpaceHUDController>("SpaceHUD", cacheTrans);
	}

	public void UILoaderEnd()
	{
		loader.SetActive(false);
	}

	public void ShowTouchBlock(bool show)
	{
		touchBlock.SetActive(show);
	}

	/// <param name="ignoreTimeScale">Runs on unscaled time (the engine's clock here has no scale).</param>
	public void FadeToBlack(bool toBlack, float duration, Action onComplete, bool ignoreTimeScale = false)
	{
		FadeToColor(Color.black, toBlack, duration, onComplete);
	}

	/// <summary>The panel turns to the colour (toColor) or clears from it over the duration, then calls back.</summary>
	public void FadeToColor(Color color, bool toColor, float duration, Action onComplete)
	{
		// Only the alpha is faded: the RGB switches to the new colour at once, and the panel
		// starts from its current alpha. For example, at alpha 0.4 with toColor true, it runs from
		// 0.4 to 1.
		StartCoroutine(Fade(new Color(color.r, color.g, color.b, changePanel.color.a), new Color(color.r, color.g, color.b, toColor ? 1f : 0f), duration, onComplete));
	}

	private IEnumerator Fade(Color from, Color to, float duration, Action onComplete)
	{
		// Each frame sets alpha from t/duration; a duration of 0 or less skips the loop, so the
		// panel jumps to the end and calls back on the same call.
		for (float t = 0f; t < duration; t += Time.deltaTime)
		{
			changePanel.color = Color.Lerp(from, to, t / duration);
			yield return null;
		}
		// The last value inside the loop is below the target, so the end colour is set exactly
		// here.
		changePanel.color = to;
		if (onComplete != null)
			onComplete();
	}

	public void GotoBlack()
	{
		GotoColor(Color.black);
	}

	public void GotoWhite()
	{
		GotoColor(Color.white);
	}

	public void GotoColor(Color color)
	{
		// Sets the full colour, alpha included, so black or white covers the screen at once.
		changePanel.color = color;
	}

	public void ExecuteGlitch(bool on)
	{
		isGlitch = on;
	}

	public void ShowRoomHUD(bool show, bool showCollectionNew, bool haveNewCollect = false)
	{
		roomHUD.SetActive(show);
		roomHUDCollectionNew = showCollectionNew;
		roomHUDHaveNewCollect = haveNewCollect;
	}

	/// <summary>Ends every lock shown: the scan button goes off.</summary>
	public void EndAllLock()
	{
		SetHUDScanBtn(false, false);
	}

	public void SetHUDScanBtn(bool enable, bool isScanned)
	{
		spaceHUDCtrl.SetScanButton(enable, isScanned);
	}

	public void PlayStarScanAnimation(StarBase starBase, StarGoogleData data, Action callback)
	{
		scanAnimation.text = "Scanning " + data.starName.ToLocalText();
		scanAnimation.gameObject.SetActive(true);
		// After scanAnimationTime seconds the label hides and the callback runs; it is called
		// without a null check, so it must be given.
		StartCoroutine(TSUtil.WaitForSeconds(scanAnimationTime, () =>
		{
			scanAnimation.gameObject.SetActive(false);
			callback();
		}));
	}

	public void ShowStarReportForSpace(StarGoogleData data, string planetName, string systemName, bool isEditable, Action<string, string> onClose)
	{
		starReportCtrl.Show(data, planetName, systemName, isEditable, onClose);
	}

	public void ShowStarReportForRoom(StarGoogleData data, string planetName, string systemName, bool isEditable, Action<string, string> onClose)
	{
		starReportCtrl.Show(data, planetName, systemName, isEditable, onClose);
	}

	public void ShowStoryReportDialog(List<StoryReportData> list, bool isEntry, Action callback, EnumDialogTransferIcon icon)
	{
		storyDialogCtrl.Show(list, callback, icon);
	}

	public void ShowSpaceDialogue(List<StoryReportData> list, bool isEntry, Action callback)
	{
		// Space dialogues always use the disable transfer icon.
		spaceDialogCtrl.Show(list, callback, EnumDialogTransferIcon.disable);
	}

	/// <summary>Lines shown over space for the given seconds, with no button.</summary>
	public void ShowSpaceDiaglogueRealTime(List<StoryReportData> list, float displayTime)
	{
		if (list == null)
			return;
		realTimeDialogue.text = string.Join("\n", list.ConvertAll(t => t.dialoguer + ": " + t.locKey.ToLocalText()));
		// Each call starts its own timer, and any timer that ends clears the label, whichever call
		// set the text.
		StartCoroutine(TSUtil.WaitForSeconds(displayTime, () => realTimeDialogue.text = string.Empty));
	}

	public void ShowMission(List<MissionInfo>[] tabs, Action callback, string hintStarId)
	{
		List<string> lines = new List<string>();
		// A tab's index is its mission level, so each line in tab i starts with the name of
		// (EnumMissionLevel)i; a mission whose star is hintStarId is marked as the hint.
		for (int i = 0; i < tabs.Length; ++i)
			foreach (MissionInfo info in tabs[i])
				lines.Add(MissionLine((EnumMissionLevel)i + " ", info) + (info.starId == hintStarId ? " (hint)" : string.Empty));
		missionCtrl.Show(lines.Count > 0 ? lines : new List<string> { "No new mission" }, callback);
	}

	public void ShowMissionDone(List<MissionInfo> list, Action callback)
	{
		missionCtrl.Show(list.ConvertAll(t => MissionLine("Done ", t)), callback);
	}

	private static string MissionLine(string head, MissionInfo info)
	{
		// Finds the mission's title by missionId in the mission data table.
		MissionData mission = GoogleDataLinker.Instance.missionDataView.datas.Find(t => t.missionId == info.missionId);
		return head + mission.missionTitle.ToLocalText() + (info.isDone ? " [done]" : string.Empty);
	}

	public void ForceCloseMissionDialog()
	{
		// Hides the list without running its callback, and drops that callback.
		missionCtrl.Close(false);
	}
}
