using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Slide cutscenes: a cutscene shows for its time (or until skipped), then calls back.</summary>
public class CinemaCutsceneController : TSRootBehaviour<CinemaCutsceneController>
{
	public float slideTime = 3f;
	public Text slide;
	public string nowSlide = string.Empty;
	private Action onEnd;
	private float endTime;

	protected override void Awake()
	{
		base.Awake();
		slide = TSUI.Label("Cutscene", cacheTrans);
		TSUI.Button("CutsceneSkip", slide.transform, End);
		slide.gameObject.SetActive(false);
	}

	/// <summary>The slides cover the screen, so the fade panel is cleared under them.</summary>
	public void PlaySlideCutscene(string name, Action callback)
	{
		UIRootController.Instance.GotoColor(Color.clear);
		nowSlide = name;
		slide.text = name.ToLocalText();
		slide.gameObject.SetActive(true);
		onEnd = callback;
		endTime = Time.time + slideTime;
	}

	void Update()
	{
		if (onEnd != null && Time.time >= endTime)
			End();
	}

	private void End()
	{
		nowSlide = string.Empty;
		slide.gameObject.SetActive(false);
		Action callback = onEnd;
		onEnd = null;
		if (callback != null)
			callback();
	}
}
