using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using SolvoVik.Utilities.MultiPlatform;

/// <summary>The mouse cursor shown over the room.</summary>
public class CursorController
{
	public bool isActive;

	public void SetCursorActive(bool active) { isActive = active; }
}

/// <summary>
/// The game's start, in the main scene: makes the game's controllers and the space prefabs, then
/// starts the game (GameController.PreStartGame). The main menu is this start: BackToMainMenu
/// loads the main scene again.
/// </summary>
public class MainController : TSRootBehaviour<MainController>
{
	public const string MAIN_SCENE = "Main";
	public CursorController cursorCtrl = new CursorController();
	public float cameraPosY;

	void Start()
	{
		foreach (Type type in new[] { typeof(SaveInfoManager), typeof(GoogleDataLinker), typeof(AudioController), typeof(CameraGroupController),
			typeof(CinemaCutsceneController), typeof(AnalyticManager), typeof(HintV2Manager), typeof(PlatformControllerManager),
			typeof(SocialController), typeof(ResourceManager), typeof(GameDataController), typeof(UIRootController) })
			new GameObject(type.Name).AddComponent(type);

		GameController game = new GameObject("GameController").AddComponent<GameController>();
		game.spacePrefab = SpacePrefab("Space", false);
		game.tutorialSpacePrefab = SpacePrefab("TutorialSpace", true);
		game.worldUIRootCtrl = new GameObject("WorldUIRoot").AddComponent<WorldUIRootController>();

		// After the ending the game goes on in free mode.
		if (SaveInfoManager.Instance.playerInfo.canPlayFreeMode)
			SaveInfoManager.Instance.playerInfo.postMode = EnumPostMode.FREE;

		game.PreStartGame();
	}

	private GameObject SpacePrefab(string name, bool isTutorialSpace)
	{
		GameObject prefab = new GameObject(name);
		prefab.transform.SetParent(cacheTrans);
		prefab.SetActive(false);
		prefab.AddComponent<SpaceController>().isTutorialSpace = isTutorialSpace;
		return prefab;
	}

	public void SetCameraPosY(float y)
	{
		cameraPosY = y;
	}

	public void BackToMainMenu()
	{
		SceneManager.LoadSceneAsync(MAIN_SCENE);
	}
}
