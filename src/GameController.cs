/*
 * Runs the game's top-level flow: the first-launch tutorial in a tutorial space, loading the
 * additive Room scene, moving the player between the room and space, playing table-driven story
 * sequences, checking missions, scanning stars and managing the star lock. A fresh launch goes
 * through PreStartGame and then either the StartTutorial/CompleteTutorial chain, whose last step
 * calls StartNormalGame, or StartNormalGame directly; that loads the room and calls StartGame,
 * after which EnterSpace and BackRoom swap the active room and space roots. Progress checks pick
 * story ids from progression rows and hand them to CheckStoryProgress, which walks the rows
 * through the recursive ExecuteStoryProcess and applies each row's trigger. spaceCtrl, roomCtrl,
 * the lock fields and tutorialScanBtn are shared by all these paths, and roomCtrl is only reliable
 * once LoadRoom has finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SolvoVik.Utilities;
using SolvoVik.Utilities.MultiPlatform;
using System;

/// <summary>
/// Relies on StartCoroutine, Invoke, CancelInvoke, Destroy and FindObjectOfType reached through its
/// TSRootBehaviour base, and runs every multi-step sequence as a chain of callbacks, so most
/// methods return long before the work they start has finished.
/// </summary>
public class GameController : TSRootBehaviour<GameController>
{
#region Member
	/// <summary>
	/// LoadRoom assigns this the RoomController found after the Room scene loads. StartGame,
	/// EnterSpace, BackRoom and SetRoomInteractionActive use it without a null check, while the IAP
	/// methods and the room BGM story trigger check it first.
	/// </summary>
	public RoomController roomCtrl;

	/// <summary>
	/// Replaced at runtime: PreStartGame instantiates it from tutorialSpacePrefab, and StartGame
	/// destroys any existing instance and instantiates spacePrefab, so any reference to an earlier
	/// instance goes stale after StartGame.
	/// </summary>
	[HideInInspector]
	public SpaceController spaceCtrl;
	public GameObject spacePrefab;
	public GameObject tutorialSpacePrefab;

	public WorldUIRootController worldUIRootCtrl;

	/// <summary>
	/// Time left before the locked star's scan button is enabled; SetNewLockTarget refills it from
	/// GameDataController.lockTime and CheckLockCoolDown counts it down.
	/// </summary>
	private float lockCooldown;
	/// <summary>
	/// Gate read by SetNewLockTarget. ResetLock clears it, and it is set again by the SCAN,
	/// SCAN_AGAIN and SCAN_SUCCESS tutorial steps, at the end of EnterSpace, after a scan that
	/// finds nothing new, and in RepositionBtnClick.
	/// </summary>
	private bool isLockEnable = true;	// for Since Tutorial Force Lock, Then Open
	private bool _hasLockTarget;
	private StarBase _lockTarget;
	public bool HasLockTarget { get { return _hasLockTarget; } }
	/// <summary>
	/// Assigning through this setter keeps _hasLockTarget equal to value != null, so HasLockTarget
	/// reads the cached flag rather than comparing the stored reference.
	/// </summary>
	public StarBase LockTarget 
	{
		get { return _lockTarget; }
		set { _hasLockTarget = value != null; _lockTarget = value; }
	}

	//Tutorial
	private Vector3 tutorialOriginPos = Vector3.zero;
	/// <summary>
	/// Initialised from the const declared just below; C# allows this because a const is resolved
	/// at compile time, so the field starts at 3.0.
	/// </summary>
	private float tutorialTouchStartTime = tutorialMaxTime;
	private const float tutorialMaxTime = 3.0f;

	[HideInInspector]
	public bool isTutorial;
	/// <summary>
	/// Counts down from 3 during the MOVE step; the touch and keyboard handlers subtract
	/// Time.deltaTime on each Moved event and finish the step once it reaches zero or below.
	/// </summary>
	[HideInInspector]
	public float tutorialTouchTimer;

	/// <summary>
	/// Cleared by ForceDisableFilter together with the camera filter, which BackRoom calls on every
	/// return to the room.
	/// </summary>
	[HideInInspector]
	public bool enableFilter;

	/// <summary>
	/// Tutorial scan hook: while it is non-null, ScanStar hands the chosen star to it instead of
	/// running the normal scan flow. Each scanning step of the tutorial installs its own handler,
	/// and CompleteTutorial sets it back to null before starting the next step.
	/// </summary>
	private Action<StarBase> tutorialScanBtn;
	/// <summary>
	/// Number of scans that produced no new collection since the last EnterSpace; EnterSpace resets
	/// it, and so does showing the mission hint.
	/// </summary>
	private int errorStarCnt;
	public Action<List<StarBaseData>, float> onSetDetectorConfusStarsPos;
#endregion

#region Start Game
	/// <summary>
	/// Fades to black and ends the loader first. If the TUTORIAL_TITLE progress flag is still set,
	/// the history slide plays, a tutorial space is built, and the MOVE step starts after a second
	/// fade; otherwise the room is loaded straight away. The flag is removed only at the end of the
	/// MAX step, so quitting mid-tutorial sends the next launch back to the MOVE step.
	/// </summary>
	public void PreStartGame()
	{
		UIRootController.Instance.FadeToBlack(true, 0.3f, () =>
		{
			UIRootController.Instance.UILoaderEnd();

			if (SaveInfoManager.Instance.CheckProgress(EnumGameProgress.TUTORIAL_TITLE))
			{
				AudioController.Instance.PlayBGM(AudioBGM.AudioCallType.BGM_INTRO_1, false, 0.5f);
				CinemaCutsceneController.Instance.PlaySlideCutscene(EnumSlideName.Slide_History.ToString(), () =>
				{
					isTutorial = true;
					CameraGroupController.Instance.ResetCameraPos(false);
					// spaceCtrl has to be assigned and initialised here, before StartTutorial
					// runs, because StartTutorial registers callbacks on it immediately.
					spaceCtrl = TSUtil.Instantiate(tutorialSpacePrefab).GetComponent<SpaceController>();
					spaceCtrl.Init();
					UIRootController.Instance.FadeToBlack(true, 0.5f, () =>
					{
						StartTutorial(EnumTutorialLv.MOVE);
					});
				});
			}
			else
			{
				StartNormalGame();
			}
		});
	}

	/*
	 * enterTutorial startFunction run in 2secs after callback be called
	 * because spaceController Instantiate 
	 * and 
	 * spaceController have 2sec animation
	*/
	public void StartTutorial(EnumTutorialLv tutorialLv)
	{
		//Register
		spaceCtrl.RegisterUserTouchCallback(UIRootController.Instance.spaceHUDCtrl.navMoveCtrl.OnTutorialTouchMove);
		// Each StartTutorial call registers these four callbacks. CompleteTutorial removes only
		// the touch-move and main-layer ones before it starts the next step, and only the MAX step
		// removes all four.
		spaceCtrl.RegisterUserKeyboardCallback(UIRootController.Instance.spaceHUDCtrl.navMoveCtrl.OnTutorialKeyboardMove);
		spaceCtrl.RegisterUserTouchCallback(CameraGroupController.Instance.OnSpaceCameraMove);
		spaceCtrl.RegisterUpdateMainLayerCallback(UIRootController.Instance.spaceHUDCtrl.navDialCtrl.OnSpaceMainLayerPosUpdate);

		// ResetLock turns locking off, so only the steps that set isLockEnable again (SCAN,
		// SCAN_AGAIN and SCAN_SUCCESS) let the player lock onto a star.
		spaceCtrl.cacheGameObj.SetActive(true);
		ResetLock();
		
		// Each step closes the previous intro story in analytics and opens the next one. It plays
		// that story through CheckStoryProgress and, when the story ends, shows the HUD for this
		// level and installs the handler whose trigger calls CompleteTutorial with the same level.
		switch (tutorialLv)
		{
			case EnumTutorialLv.MOVE:

				spaceCtrl.ResetSpace();

				AudioController.Instance.PlayBGM(AudioBGM.AudioCallType.BGM_TUTORIAL, false, 0.5f);
				AudioController.Instance.ChangeSnapshot(EnumAudioSnapShot.Space);
				UIRootController.Instance.FadeToBlack(false, 2, () =>
				{
					// The countdown starts full here, and the movement handlers set it back to
					// full on every TouchPhase.Began.
					tutorialTouchTimer = tutorialTouchStartTime;
					StartCoroutine(TSUtil.WaitForSeconds(2.0f, () =>
					{
						const string nowStoryId = "Intro_1";

						AnalyticManager.Instance.SendProgressionStart(nowStoryId);
						AnalyticManager.Instance.SendGameMissionStart(nowStoryId);

						CheckStoryProgress(nowStoryId, () =>
						{
							UIRootController.Instance.spaceHUDCtrl.Show(true, tutorialLv);
							spaceCtrl.canMoveCamera = true;

							// Only one movement handler is registered, chosen from the control
							// scheme active at this moment; CompleteTutorial(MOVE) deregisters
							// both, so whichever was added gets removed.
							if (PlatformControllerManager.Instance.nowControl == EnumPlatformControl.JOYSTICK)
							{
								spaceCtrl.RegisterUserKeyboardCallback(_OnTutorialSpaceMoveKeyboard);
							}
							else
							{
								spaceCtrl.RegisterUserTouchCallback(_OnTutorialSpaceMoveTouch);
							}
						},false);
					}));
				});
				break;
			// The camera stays fixed for this step, and progress depends only on the HUD's
			// RepositionBtnClick event; CompleteTutorial(REPOSITION) removes that subscription.
			case EnumTutorialLv.REPOSITION:

				AnalyticManager.Instance.SendProgressionComplete("Intro_1");
				AnalyticManager.Instance.SendGameMissionEnd("Intro_1");
				const string nextStoryId = "Intro_2";
				AnalyticManager.Instance.SendProgressionStart(nextStoryId);
				AnalyticManager.Instance.SendGameMissionStart(nextStoryId);
				
				CheckStoryProgress(nextStoryId, () =>
				{
					UIRootController.Instance.spaceHUDCtrl.Show(true, tutorialLv);
					spaceCtrl.canMoveCamera = false;

					UIRootController.Instance.spaceHUDCtrl.RepositionBtnClick += OnTutorialRepositionBtn;
				},false);
				break;
			case EnumTutorialLv.SCAN:

				AnalyticManager.Instance.SendProgressionComplete("Intro_2");
				AnalyticManager.Instance.SendGameMissionEnd("Intro_2");
				const string nextStoryId2 = "Intro_3";
				AnalyticManager.Instance.SendProgressionStart(nextStoryId2);
				AnalyticManager.Instance.SendGameMissionStart(nextStoryId2);
				CheckStoryProgress(nextStoryId2, () =>
				{
					UIRootController.Instance.spaceHUDCtrl.Show(true, tutorialLv);
					spaceCtrl.canMoveCamera = false;
					isLockEnable = true;

					// From here on, ScanStar routes the next scan to OnTutorialScanBtn instead of
					// the normal scan flow.
					tutorialScanBtn = OnTutorialScanBtn;
				},false);
				break;
			case EnumTutorialLv.SCAN_AGAIN:
				// The analytics calls and the Intro_4 story are deferred by 0.1 seconds through a
				// coroutine instead of running inside the current call.
				StartCoroutine(TSUtil.WaitForSeconds(0.1f, () =>
				{
					AnalyticManager.Instance.SendProgressionComplete("Intro_3");
					AnalyticManager.Instance.SendGameMissionEnd("Intro_3");
					const string nextStoryId3 = "Intro_4";
					AnalyticManager.Instance.SendProgressionStart(nextStoryId3);
					AnalyticManager.Instance.SendGameMissionStart(nextStoryId3);
					CheckStoryProgress(nextStoryId3, () =>
					{
						// This flag lasts only for the length of the step, because
						// CompleteTutorial(SCAN_AGAIN) removes it again.
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.TUTORIAL_SCAN_AGAIN);

						spaceCtrl.ResetSpace();

						UIRootController.Instance.spaceHUDCtrl.Show(true, tutorialLv);
						spaceCtrl.canMoveCamera = true;
						isLockEnable = true;

						tutorialScanBtn = OnTutorilScanAgainBtn;
					},false);
				}));
				break;
			case EnumTutorialLv.SCAN_SUCCESS:
				// Unlike SCAN_AGAIN, this step resets the space before the short wait rather than
				// after the story.
				spaceCtrl.ResetSpace();
				StartCoroutine(TSUtil.WaitForSeconds(0.1f, () =>
				{
					AnalyticManager.Instance.SendProgressionComplete("Intro_4");
					AnalyticManager.Instance.SendGameMissionEnd("Intro_4");
					const string nextStoryId4 = "Intro_5";
					AnalyticManager.Instance.SendProgressionStart(nextStoryId4);
					AnalyticManager.Instance.SendGameMissionStart(nextStoryId4);
					CheckStoryProgress(nextStoryId4, () =>
					{
						UIRootController.Instance.spaceHUDCtrl.Show(true, tutorialLv);
						spaceCtrl.canMoveCamera = true;
						isLockEnable = true;

						tutorialScanBtn = OnTutorialScanSuccessBtn;
					},false);
				}));
				break;
			// Final step: all four tutorial callbacks are removed and the Intro_6 story plays. The
			// TUTORIAL_TITLE flag is then cleared and saved so later launches skip the tutorial,
			// and after a 2-second fade the room is loaded with a 5-second minimum wait.
			case EnumTutorialLv.MAX:
				spaceCtrl.DeregisterUserTouchCallback(UIRootController.Instance.spaceHUDCtrl.navMoveCtrl.OnTutorialTouchMove);
				spaceCtrl.DeregisterUserKeyboardCallback(UIRootController.Instance.spaceHUDCtrl.navMoveCtrl.OnTutorialKeyboardMove);
				spaceCtrl.DeregisterUserTouchCallback(CameraGroupController.Instance.OnSpaceCameraMove);
				spaceCtrl.DeregisterUpdateMainLayerCallback(UIRootController.Instance.spaceHUDCtrl.navDialCtrl.OnSpaceMainLayerPosUpdate);
				StartCoroutine(TSUtil.WaitForSeconds(0.1f, () =>
				{
					AnalyticManager.Instance.SendProgressionComplete("Intro_5");
					AnalyticManager.Instance.SendGameMissionEnd("Intro_5");
					const string nowStoryId = "Intro_6";
					AnalyticManager.Instance.SendProgressionStart(nowStoryId);
					AnalyticManager.Instance.SendGameMissionStart(nowStoryId);
					CheckStoryProgress(nowStoryId, () =>
					{
						SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.TUTORIAL_TITLE);
						SaveInfoManager.Instance.SaveGame();

						float nextWaitSecs = 2f;
						UIRootController.Instance.FadeToBlack(true, nextWaitSecs, () =>
						{
							AnalyticManager.Instance.SendProgressionComplete(nowStoryId);
							AnalyticManager.Instance.SendGameMissionEnd(nowStoryId);
					
							AnalyticManager.Instance.SendGoogleEvent_CompleteIntro();

							// LoadRoom subtracts the time spent loading from these 5 seconds and
							// waits only for what remains.
							StartNormalGame(5.0f);
						});
					},false);
				}));
				break;
		}
	}

	/// <summary>
	/// Tears down the finished step and starts the next, giving the fixed order MOVE, REPOSITION,
	/// SCAN, SCAN_AGAIN, SCAN_SUCCESS, MAX. The shared part locks the camera, hides the HUD and
	/// resets the lock. A value with no case here, such as MAX, gets that teardown and nothing
	/// else.
	/// </summary>
	public void CompleteTutorial(EnumTutorialLv tutorialLv)
	{
		spaceCtrl.canMoveCamera = false;

		//Deregister
		spaceCtrl.DeregisterUserTouchCallback(UIRootController.Instance.spaceHUDCtrl.navMoveCtrl.OnTutorialTouchMove);
		spaceCtrl.DeregisterUpdateMainLayerCallback(UIRootController.Instance.spaceHUDCtrl.navDialCtrl.OnSpaceMainLayerPosUpdate);

		UIRootController.Instance.spaceHUDCtrl.Show(false, EnumTutorialLv.MAX);
		ResetLock();
		
		switch (tutorialLv)
		{
			case EnumTutorialLv.MOVE:
				// Both movement handlers are removed because StartTutorial(MOVE) registered only
				// one of them, depending on the control scheme.
				spaceCtrl.DeregisterUserTouchCallback(_OnTutorialSpaceMoveTouch);
				spaceCtrl.DeregisterUserKeyboardCallback(_OnTutorialSpaceMoveKeyboard);
				StartTutorial(EnumTutorialLv.REPOSITION);
				break;
			case EnumTutorialLv.REPOSITION:
				UIRootController.Instance.spaceHUDCtrl.RepositionBtnClick -= OnTutorialRepositionBtn;
				StartTutorial(EnumTutorialLv.SCAN);
				break;
			case EnumTutorialLv.SCAN:
				tutorialScanBtn = null;
				StartTutorial(EnumTutorialLv.SCAN_AGAIN);
				break;
			case EnumTutorialLv.SCAN_AGAIN:
				SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.TUTORIAL_SCAN_AGAIN);
				tutorialScanBtn = null;
				StartTutorial(EnumTutorialLv.SCAN_SUCCESS);
				break;
			case EnumTutorialLv.SCAN_SUCCESS:
				tutorialScanBtn = null;
				StartTutorial(EnumTutorialLv.MAX);
				break;
		}
	}

	/// <summary>
	/// Counts down only while the touch is away from where it began. Example: if Moved arrives once
	/// per frame at 60 frames per second, each event takes about 0.0167 from the 3-second timer, so
	/// roughly 180 frames of movement away from the start point finish the step. Lifting the finger
	/// only redraws the full value; the timer itself is reset at the next Began.
	/// </summary>
	private void _OnTutorialSpaceMoveTouch(TouchPhase touchPhase, Vector3 nowPosition)
	{
		switch (touchPhase)
		{
			case TouchPhase.Began:
				UIRootController.Instance.spaceHUDCtrl.SetCounterAlpha(0.5f);
				tutorialTouchTimer = tutorialMaxTime;
				UIRootController.Instance.spaceHUDCtrl.SetCounterText(tutorialTouchTimer);
				// z is zeroed here and in the Moved case, so only the offset in the screen plane
				// counts.
				tutorialOriginPos = new Vector3(nowPosition.x, nowPosition.y, 0.0f);
				break;

			case TouchPhase.Ended:
				UIRootController.Instance.spaceHUDCtrl.SetCounterAlpha(0.5f);
				UIRootController.Instance.spaceHUDCtrl.SetCounterText(tutorialMaxTime);
				break;

			case TouchPhase.Moved:
				Vector3 newTouchDelta = new Vector3(nowPosition.x, nowPosition.y, 0.0f) - tutorialOriginPos;

				float moveDelta = newTouchDelta.sqrMagnitude;
				// Mathf.Approximately allows a tiny tolerance, so a touch resting on its start
				// point does not drain the timer.
				if (!Mathf.Approximately(moveDelta, 0.0f))
				{
					tutorialTouchTimer -= Time.deltaTime;
					UIRootController.Instance.spaceHUDCtrl.SetCounterAlpha(1f);
					UIRootController.Instance.spaceHUDCtrl.SetCounterText(tutorialTouchTimer);
					if (tutorialTouchTimer <= 0.0f)
						CompleteTutorial(EnumTutorialLv.MOVE);
				}
				break;
		}
	}

	/// <summary>
	/// Keyboard and joystick variant: every Moved event drains the timer, because there is no start
	/// position to compare against.
	/// </summary>
	private void _OnTutorialSpaceMoveKeyboard(TouchPhase touchPhase, Vector3 nowAxis)
	{
		switch (touchPhase)
		{
			case TouchPhase.Began:
				UIRootController.Instance.spaceHUDCtrl.SetCounterAlpha(0.5f);
				tutorialTouchTimer = tutorialMaxTime;
				UIRootController.Instance.spaceHUDCtrl.SetCounterText(tutorialTouchTimer);
				break;

			case TouchPhase.Ended:
				UIRootController.Instance.spaceHUDCtrl.SetCounterAlpha(0.5f);
				UIRootController.Instance.spaceHUDCtrl.SetCounterText(tutorialMaxTime);
				break;

			case TouchPhase.Moved:
				tutorialTouchTimer -= Time.deltaTime;
				UIRootController.Instance.spaceHUDCtrl.SetCounterAlpha(1f);
				UIRootController.Instance.spaceHUDCtrl.SetCounterText(tutorialTouchTimer);
				if (tutorialTouchTimer <= 0.0f)
					CompleteTutorial(EnumTutorialLv.MOVE);
				break;
		}
	}

	private void OnTutorialRepositionBtn()
	{
		CompleteTutorial(EnumTutorialLv.REPOSITION);
	}

	/// <summary>
	/// For a star whose key is not yet in tutorialStarKeys, hides the scan hints, blocks the HUD
	/// and plays the scan animation with the fixed fail-star data, whichever star was picked. When
	/// the animation ends the key is recorded, so the same star cannot complete a later scan step,
	/// and the SCAN step completes. A star already in the list only gets camera movement back,
	/// which ScanStar had taken away.
	/// </summary>
	private void OnTutorialScanBtn(StarBase starBase)
	{
		if (!SaveInfoManager.Instance.playerInfo.tutorialStarKeys.Contains(starBase.starBaseData.starKey))
		{
			UIRootController.Instance.spaceHUDCtrl.teachScanBtnTutorial.SetActive(false);
			UIRootController.Instance.spaceHUDCtrl.teachScanBtnTutorialPC.SetActive(false);
			UIRootController.Instance.spaceHUDCtrl.IsInteractable = false;

			UIRootController.Instance.PlayStarScanAnimation(starBase, GoogleDataLinker.Instance.starGoogleDataView.GetData(ConstValue.TUTORIAL_SCANFAIL_STARID), () =>
			{
				SaveInfoManager.Instance.playerInfo.tutorialStarKeys.Add(starBase.starBaseData.starKey);
				starBase.ResetStarName();
				CompleteTutorial(EnumTutorialLv.SCAN);
				UIRootController.Instance.spaceHUDCtrl.IsInteractable = true;
			});
		}
		else
		{
			spaceCtrl.canMoveCamera = true;
		}
	}

	/// <summary>
	/// Same flow as OnTutorialScanBtn, except that the scan hints stay as they are, and it
	/// completes SCAN_AGAIN instead.
	/// </summary>
	private void OnTutorilScanAgainBtn(StarBase starBase)
	{
		if (!SaveInfoManager.Instance.playerInfo.tutorialStarKeys.Contains(starBase.starBaseData.starKey))
		{
			UIRootController.Instance.spaceHUDCtrl.IsInteractable = false;

			UIRootController.Instance.PlayStarScanAnimation(starBase, GoogleDataLinker.Instance.starGoogleDataView.GetData(ConstValue.TUTORIAL_SCANFAIL_STARID), () =>
			{
				SaveInfoManager.Instance.playerInfo.tutorialStarKeys.Add(starBase.starBaseData.starKey);
				starBase.ResetStarName();
				CompleteTutorial(EnumTutorialLv.SCAN_AGAIN);
				UIRootController.Instance.spaceHUDCtrl.IsInteractable = true;
			});
		}
		else
		{
			spaceCtrl.canMoveCamera = true;
		}
	}

	/// <summary>
	/// Uses the success-star data and then opens the space star report under a generated name. The
	/// step completes when that report closes, and the names it returns are not used. This handler
	/// does not add the star's key to tutorialStarKeys.
	/// </summary>
	private void OnTutorialScanSuccessBtn(StarBase starBase)
	{
		if (!SaveInfoManager.Instance.playerInfo.tutorialStarKeys.Contains(starBase.starBaseData.starKey))
		{
			UIRootController.Instance.spaceHUDCtrl.IsInteractable = false;

			StarGoogleData googleData = GoogleDataLinker.Instance.starGoogleDataView.GetData(ConstValue.TUTORIAL_SCANSUCCESS_STARID);

			UIRootController.Instance.PlayStarScanAnimation(starBase, googleData, () =>
			{	
				// The number is TUTORIAL_EARTHLIKE_CNT plus the count of recorded tutorial stars.
				// In a single run through the tutorial, SCAN and SCAN_AGAIN have each added one
				// key by now, so the count is 2.
				string localizeName = string.Format("{0}-{1}", ConstValue.SYSTEM_STAR_NAME.ToLocalText(), ConstValue.TUTORIAL_EARTHLIKE_CNT + SaveInfoManager.Instance.playerInfo.tutorialStarKeys.Count);

				UIRootController.Instance.ShowStarReportForSpace(googleData, localizeName, localizeName, true, (rePlanetName, reSystemNam) =>
				{
					CompleteTutorial(EnumTutorialLv.SCAN_SUCCESS);
					UIRootController.Instance.spaceHUDCtrl.IsInteractable = true;
				});
			});

		}
		else
		{
			spaceCtrl.canMoveCamera = true;
		}
	}

#endregion

#region Room

	private void StartNormalGame(float waitTime = 0f)
	{
		StartCoroutine(LoadRoom(waitTime, () =>
		{
			StartGame();
		}));
	}

	/// <summary>
	/// waitTime is a minimum total delay. Each loading frame subtracts its deltaTime, and only the
	/// remainder is waited after loading. Example: with waitTime 5 and a load lasting 1.2 seconds,
	/// about 3.8 more seconds pass; with a 6-second load or the default 0, there is no extra wait.
	/// </summary>
	private IEnumerator LoadRoom(float waitTime, Action callback)
	{
		// Additive loading keeps the current scene loaded alongside the Room scene, including this
		// controller and any space instance.
		AsyncOperation asyncRoom = Application.LoadLevelAdditiveAsync("Room");
		
		while (!asyncRoom.isDone)
		{
			waitTime -= Time.deltaTime;
			yield return null;
		}

		if (waitTime > 0f)
		{
			yield return new WaitForSeconds(waitTime);
		}

		// The RoomController is looked up only after loading completes, because it belongs to the
		// Room scene.
		roomCtrl = FindObjectOfType<RoomController>();
		if(callback != null)
			callback();
	}

	/// <summary>
	/// Replaces the space with a fresh non-tutorial instance, prepares the room and camera, blocks
	/// input, and then takes one of three entry paths: first play, free post mode or a normal
	/// return. Every path ends in CheckAndShowProgress and then completeCutscene, which shows the
	/// room HUD and re-enables room interaction and the cursor.
	/// </summary>
	public void StartGame()
	{
		Debug.Log("StartGame");
		
		//Create Space
		if (null != spaceCtrl)
		{
			// Pooled stars are freed before the object is destroyed. Destroy takes effect at the
			// end of the frame, so the old object still exists while the new one is instantiated
			// below.
			spaceCtrl.FreeAllStarPool();
			Destroy(spaceCtrl.gameObject);

			System.GC.Collect();
		}

		isTutorial = false;
		spaceCtrl = TSUtil.Instantiate(spacePrefab).GetComponent<SpaceController>();
		spaceCtrl.Init();

		roomCtrl.cacheGameObj.SetActive(true);
		roomCtrl.ResetRoom();
		roomCtrl.RegisterCameraMove(CameraGroupController.Instance.OnMainCameraMove_Room);
		CameraGroupController.Instance.SetCameraOrthographicSizeForHome();
		CameraGroupController.Instance.EnableMainCamMotoinBlur(true);
		CameraGroupController.Instance.EnableMainCamBlurOptimized(false);

		// Only the target is cleared here; unlike ResetLock, this leaves isLockEnable as it was.
		LockTarget = null;
		spaceCtrl.CleanDetector();

		UIRootController.Instance.EndAllLock();
		// Room interaction and touches stay blocked until the chosen path lifts the touch block
		// and reaches completeCutscene.
		SetRoomInteractionActive(false);
		UIRootController.Instance.ShowTouchBlock(true);

		//Check FirstIntro
		bool isFirstPlay = SaveInfoManager.Instance.CheckProgress(EnumGameProgress.INTRO_CUTSCENE);
		// isFirstPlay stays true while the INTRO_CUTSCENE flag remains. The flag is removed and
		// saved only after the terminal's first-launch animation, so quitting earlier replays the
		// intro. On first play, the HUD's new-collection indicator is forced off.
		Action completeCutscene = () =>
		{
			UIRootController.Instance.ShowRoomHUD( true, isFirstPlay ? false : SaveInfoManager.Instance.CheckCollectionNew() );
			SetRoomInteractionActive(true);

			// reset mouse position
			PlatformControllerManager.Instance.ResetCursorPosition();
			MainController.Instance.cursorCtrl.SetCursorActive( true );
		};

		//Check Finalmission
		ResetFinalMissionState();

		ResourceManager.Instance.FreeUnusedResources();

		if (isFirstPlay)
		{
			// First play always puts the heroes in FIRSTROOM_NAME, whatever room was saved.
			SaveInfoManager.Instance.playerInfo.currentRoom = ConstValue.FIRSTROOM_NAME;
			roomCtrl.SetHerosStayRoom(SaveInfoManager.Instance.playerInfo.currentRoom);
			roomCtrl.ResetPetStayRoom();

			roomCtrl.roomSpaceTerminalCtrl.PreSetSpaceTerminalFirstLaunch();

			CinemaCutsceneController.Instance.PlaySlideCutscene(EnumSlideName.Slide_Location.ToString(), () =>
			{
				CinemaCutsceneController.Instance.PlaySlideCutscene(EnumSlideName.Slide_Intro.ToString(), () =>
				{
					AudioController.Instance.ChangeAudio_LoadingToRoom();
					roomCtrl.roomSpaceTerminalCtrl.SpaceTerminalFirstLaunch(() =>
					{
						MainController.Instance.SetCameraPosY(0f);

						SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.INTRO_CUTSCENE);
						SaveInfoManager.Instance.SaveGame();

						UIRootController.Instance.ShowTouchBlock(false);
						// First play has no new collections, so an empty list is passed and the
						// progression check runs directly.
						CheckAndShowProgress(true, false, new List<CollectionInfo>(), ()=>
						{
							completeCutscene();
						});
					});
				});
			});
		}
		else if ( SaveInfoManager.Instance.playerInfo.postMode == EnumPostMode.FREE)
		{
			// Free post mode: after the terminal launches, the camera moves to the current room's
			// dialogue position and the free-mode story plays before new collections are read. The
			// normal path reads them before the terminal launches.
			AudioController.Instance.ChangeAudio_LoadingToRoom();
			UIRootController.Instance.FadeToBlack(false, 0.25f, null, true);
			roomCtrl.SetHerosStayRoom(SaveInfoManager.Instance.playerInfo.currentRoom);
			roomCtrl.ResetPetStayRoom();
			roomCtrl.roomSpaceTerminalCtrl.SpaceTerminalNormalLaunch(() => 
			{
				UIRootController.Instance.ShowTouchBlock(false);
				roomCtrl.EnableCameraStandby(true);

				GotoDialogOffsetPos(false, SaveInfoManager.Instance.playerInfo.currentRoom, 0.8f, () => 
				{
					CheckStoryProgress(ConstValue.FREEMODE_STORYID, () =>
					{	
						List<CollectionInfo> newCollecInfos;
						bool haveNewCollect = SaveInfoManager.Instance.GetNewCollections(out newCollecInfos);
						ResetHerosPosition(haveNewCollect, newCollecInfos);
						CheckAndShowProgress(false, haveNewCollect, newCollecInfos, ()=> 
						{
							completeCutscene();
						});
					}, false);
				});
			});
		}
		else
		{
			// Normal return: new collections are read and the heroes repositioned up front, then
			// CheckAndShowProgress moves to the hero room when something new was collected.
			AudioController.Instance.ChangeAudio_LoadingToRoom();
			UIRootController.Instance.FadeToBlack(false, 0.25f, null, true);

			List<CollectionInfo> newCollecInfos;
			bool haveNewCollect = SaveInfoManager.Instance.GetNewCollections(out newCollecInfos);
			ResetHerosPosition(haveNewCollect, newCollecInfos);
			
			//Play BackEffect
			roomCtrl.roomSpaceTerminalCtrl.SpaceTerminalNormalLaunch(() => 
			{
				UIRootController.Instance.ShowTouchBlock(false);
				roomCtrl.EnableCameraStandby(true);

				CheckAndShowProgress(true, haveNewCollect, newCollecInfos, ()=> 
				{
					completeCutscene();
				});
			});
		}
	}

	/// <summary>
	/// Clears the room-HUD tutorial flag, locks room input and raises the terminal. Once the
	/// terminal is up, the room is hidden, the space is activated and reset, and five callbacks are
	/// registered that BackRoom later removes. After the fade-in, CheckSpaceProgress may play a
	/// space story, then at most one in-game tutorial runs, checked in the order mission, detector,
	/// filter; very easy difficulty opens the mission screen instead. Each branch ends in
	/// enterSpaceEnd, which saves if needed and restores camera movement and locking.
	/// </summary>
	public void EnterSpace()
	{
		if (SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.TUTORIAL_ROOMHUD))
			SaveInfoManager.Instance.SaveGame();

		SetRoomInteractionActive(false);
		MainController.Instance.cursorCtrl.SetCursorActive( false );
		UIRootController.Instance.ShowTouchBlock(true);

		roomCtrl.ResetAvatarsAnimation();
		roomCtrl.DeregisterCameraMove(CameraGroupController.Instance.OnMainCameraMove_Room);
		roomCtrl.EnableCameraStandby(false);
		roomCtrl.roomSpaceTerminalCtrl.SpaceTerminalUp(() => 
		{
			CameraGroupController.Instance.EnableMainCamMotoinBlur(false);
			// The no-collection scan counter starts again on each trip to space.
			errorStarCnt = 0;

			roomCtrl.cacheGameObj.SetActive(false);
			spaceCtrl.cacheGameObj.SetActive(true);
			spaceCtrl.ResetSpace();
			spaceCtrl.EnableDetector(false);

			//Register
			spaceCtrl.RegisterUserTouchCallback(UIRootController.Instance.spaceHUDCtrl.navMoveCtrl.OnUserTouchMove);
			spaceCtrl.RegisterUserKeyboardCallback(UIRootController.Instance.spaceHUDCtrl.navMoveCtrl.OnUserKeyboardMove);
			spaceCtrl.RegisterUserTouchCallback(CameraGroupController.Instance.OnSpaceCameraMove);
			spaceCtrl.RegisterUpdateMainLayerCallback(UIRootController.Instance.spaceHUDCtrl.navDialCtrl.OnSpaceMainLayerPosUpdate);
			// BackRoom deregisters exactly these five callbacks, so any callback added here needs
			// a matching removal there.
			spaceCtrl.RegisterUpdateMainLayerCallback(UIRootController.Instance.spaceHUDCtrl.targetCtrl.OnSpaceMainLayerPosUpdate);

			//Reset UI
			UIRootController.Instance.ShowRoomHUD(false, false, false);
			CameraGroupController.Instance.enableCamSizeChange = true;
			
			CameraGroupController.Instance.EnableDrift(true);
			CameraGroupController.Instance.EnableCameraStandbyForSpace(true);
			HintV2Manager.Instance.ResetTargetStarBaseData();
			HintV2Manager.Instance.ResetDirect(false);
			HintV2Manager.Instance.ResetLock(false);
			spaceCtrl.ResetDetector();

			UIRootController.Instance.spaceHUDCtrl.ResetHUDTarget();

			// 這行一定要放在Lock Detector功能之後，不然鎖會被開啟
			ResourceManager.Instance.FreeUnusedResources();

			AudioController.Instance.ChangeSnapshot(EnumAudioSnapShot.Silent, AudioController.Instance.snapshot_SpaceToSilent);

			CameraGroupController.Instance.EffectSpaceEnter();
			EffectRoomToSpaceOut(()=> 
			{
				AudioController.Instance.PlayBGM(SaveInfoManager.Instance.playerInfo.currentSpaceBGM, false, 0.5f);
				AudioController.Instance.ChangeSnapshot(EnumAudioSnapShot.Space, AudioController.Instance.snapshot_SilentToSpace);
				UIRootController.Instance.ShowTouchBlock(false);
				
				// needSave holds CheckSpaceProgress's result, which is true when it added a space
				// story id to storyReportIds; enterSpaceEnd saves in that case.
				bool needSave = false;
				needSave = CheckSpaceProgress(() =>
				{
					Action enterSpaceEnd = () => 
					{
						if (needSave)
							SaveInfoManager.Instance.SaveGame();

						UIRootController.Instance.spaceHUDCtrl.ResetInGameTutorialUI();
						spaceCtrl.canMoveCamera = true;
						isLockEnable = true;
					};
					// The mission tutorial swaps TUTORIAL_MISSION for the HINT_MISSION,
					// HINT_SECTION and TUTORIAL_SPACEMOVE flags, and adds HINT_FIRSTSTAR and
					// HINT_NAI_DIAL when it ends; ScanStar removes these flags once enough stars
					// are collected.
					if (SaveInfoManager.Instance.CheckProgress(EnumGameProgress.TUTORIAL_MISSION))
					{
						SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.TUTORIAL_MISSION);
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.HINT_MISSION);
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.HINT_SECTION);
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.TUTORIAL_SPACEMOVE);

						UIRootController.Instance.spaceHUDCtrl.Show(true, EnumTutorialLv.MAX);
						spaceCtrl.ResetHintSection(false);

						PlayGameTutorial(EnumGameProgress.TUTORIAL_MISSION, () =>
						{
							SaveInfoManager.Instance.AddProgress(EnumGameProgress.HINT_FIRSTSTAR);
							SaveInfoManager.Instance.AddProgress(EnumGameProgress.HINT_NAI_DIAL);
							spaceCtrl.ResetSpace();
							enterSpaceEnd();
						});
					}
					else if (SaveInfoManager.Instance.CheckProgress(EnumGameProgress.TUTORIAL_DETECTOR))
					{
						UIRootController.Instance.spaceHUDCtrl.Show(true, EnumTutorialLv.MAX);

						// The detector tutorial flag is removed before the tutorial plays, and
						// ENABLE_DETECTOR is granted only when the tutorial finishes.
						SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.TUTORIAL_DETECTOR);

						PlayGameTutorial(EnumGameProgress.TUTORIAL_DETECTOR, () =>
						{
							SaveInfoManager.Instance.AddProgress(EnumGameProgress.ENABLE_DETECTOR);

							spaceCtrl.ResetDetectorEnable();
							UIRootController.Instance.spaceHUDCtrl.detectorCtrl.ShowDetector(EnumHUDDetector.TUTORIALENTRY);
							enterSpaceEnd();
						});
					}
					else if (SaveInfoManager.Instance.CheckProgress(EnumGameProgress.TUTORIAL_FILTER))
					{
						// The filter is unlocked up front, before its tutorial plays.
						SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.TUTORIAL_FILTER);

						SaveInfoManager.Instance.AddProgress(EnumGameProgress.ENABLE_FILTER);

						UIRootController.Instance.spaceHUDCtrl.targetCtrl.filterBase.isShowUnlock = true;
						UIRootController.Instance.spaceHUDCtrl.Show(true, EnumTutorialLv.MAX);
						PlayGameTutorial(EnumGameProgress.TUTORIAL_FILTER, () =>
						{
							enterSpaceEnd();
						});
					}
					else if( SaveInfoManager.Instance.optionInfo.difficultyMode == EnumDifficultyMode.VERY_EASY)
					{
						// very easy mode don't need to show tutorial
						CheckMission( false, () =>
						{
							UIRootController.Instance.spaceHUDCtrl.Show(true, EnumTutorialLv.MAX);	// checkmission 會關掉UI
							enterSpaceEnd();
						});
					}
					else
					{
						UIRootController.Instance.spaceHUDCtrl.Show(true, EnumTutorialLv.MAX);
						enterSpaceEnd();
					}
				}, false);
			});
		});
	}

	/// <summary>
	/// Leaves space: blocks input, silences audio, pauses any camera shake, then runs the
	/// transition. Once the transition finishes, the room becomes active, the space callbacks are
	/// removed, and the space UI and lock are cleared. With isEnding, the Last_2 story, credits and
	/// results follow before the main menu returns; otherwise the heroes are repositioned for new
	/// collections, the terminal lowers, and the progression check runs before the room HUD comes
	/// back.
	/// </summary>
	public void BackRoom(bool isEnding=false)
	{
		spaceCtrl.canMoveCamera = false;
		UIRootController.Instance.ShowTouchBlock(true);
		AudioController.Instance.ChangeSnapshot(EnumAudioSnapShot.Silent, AudioController.Instance.snapshot_RoomToSilent);
		CameraGroupController.Instance.EnableDrift(false);
		CameraGroupController.Instance.EnableCameraStandbyForSpace(false);
		// Whether a shake was running is read before it is paused, so both paths can restart it
		// after the transition.
		bool enableCamShaker = CameraGroupController.Instance.mainCamShaker.CheckCameraShake();
		CameraGroupController.Instance.mainCamShaker.PauseCameraShake();

		EffectSpaceToRoomIn(isEnding, () =>
		{
			roomCtrl.cacheGameObj.SetActive(true);
			roomCtrl.ResetRoom();
			roomCtrl.isMove = false;

			roomCtrl.RegisterCameraMove(CameraGroupController.Instance.OnMainCameraMove_Room);
			CameraGroupController.Instance.EnableMainCamMotoinBlur(true);
			CameraGroupController.Instance.EnableMainCamBlurOptimized(false);
			CameraGroupController.Instance.ResetCameraPos(false);
			CameraGroupController.Instance.SetCameraOrthographicSizeForHome();

			spaceCtrl.cacheGameObj.SetActive(false);
			
			//Deregister
			spaceCtrl.DeregisterUserTouchCallback(UIRootController.Instance.spaceHUDCtrl.navMoveCtrl.OnUserTouchMove);
			spaceCtrl.DeregisterUserKeyboardCallback(UIRootController.Instance.spaceHUDCtrl.navMoveCtrl.OnUserKeyboardMove);
			spaceCtrl.DeregisterUserTouchCallback(CameraGroupController.Instance.OnSpaceCameraMove);
			spaceCtrl.DeregisterUpdateMainLayerCallback(UIRootController.Instance.spaceHUDCtrl.navDialCtrl.OnSpaceMainLayerPosUpdate);
			spaceCtrl.DeregisterUpdateMainLayerCallback(UIRootController.Instance.spaceHUDCtrl.targetCtrl.OnSpaceMainLayerPosUpdate);

			spaceCtrl.CleanDetector();

			UIRootController.Instance.spaceHUDCtrl.Show(false, EnumTutorialLv.MAX);
			worldUIRootCtrl.ShowOffAll();

			ForceDisableFilter();
			ResetLock();

			ResourceManager.Instance.FreeUnusedResources();

			AudioController.Instance.ChangeSnapshot(EnumAudioSnapShot.Room,AudioController.Instance.snapshot_SilentToRoom);
			
			if (isEnding)
			{
				if (enableCamShaker)
				{
					CameraGroupController.Instance.mainCamShaker.StartCameraShake(true);
				}

				roomCtrl.EnableCameraStandby(true);
				UIRootController.Instance.ShowTouchBlock(false);

				// Ending flow: analytics close Last_1 and open Last_2 before that story plays.
				AnalyticManager.Instance.SendProgressionComplete("Last_1");
				AnalyticManager.Instance.SendGameMissionEnd("Last_1");
				AnalyticManager.Instance.SendProgressionStart("Last_2");
				AnalyticManager.Instance.SendGameMissionStart("Last_2");
				CheckStoryProgress("Last_2", () =>
				{
					Debug.Log("GameOver!!!!!");

					SocialController.Instance.ReportCompleteZone(EnumMissionLevel.M5);
					AnalyticManager.Instance.SendGoogleEvent_CompleteZone(EnumMissionLevel.M5);
					AnalyticManager.Instance.SendGameMissionEnd("Last_2");
					AnalyticManager.Instance.LogFbEventStory("Last_2");

					roomCtrl.cacheGameObj.SetActive(false);
					UIRootController.Instance.ShowRoomHUD(false, false);
					AnalyticManager.Instance.SendEndScreen();

					CameraGroupController.Instance.mainCamShaker.PauseCameraShake();

					Action creditEndCall = () =>
					{
						UIRootController.Instance.uiResultsCtrl.Show(() =>
						{
							// The end-of-game flags, including free-mode access and the final room
							// BGM, are written and saved only after the results screen closes,
							// just before the main menu returns.
							SaveInfoManager.Instance.playerInfo.currentRoomBGM = AudioBGM.AudioCallType.BGM_LAST;
							SaveInfoManager.Instance.playerInfo.isFoundEarth = true;
							SaveInfoManager.Instance.playerInfo.canPlayFreeMode = true;
							SaveInfoManager.Instance.SaveGame();
							MainController.Instance.BackToMainMenu();
						});
					};

					CinemaCutsceneController.Instance.PlaySlideCutscene(
						EnumSlideName.Slide_Credit.ToString(),
						creditEndCall);
				});
			}
			else
			{
				// New collections have to be read before EffectSpaceToRoomOut, which picks the
				// terminal animation from haveNewCollect.
				List<CollectionInfo> newCollecInfos;
				bool haveNewCollect = SaveInfoManager.Instance.GetNewCollections(out newCollecInfos);
				ResetHerosPosition(haveNewCollect, newCollecInfos);

				// Plays currentRoomBGM, which a ROOMBGM_PLAY story trigger may have changed while
				// the room was inactive.
				AudioController.Instance.PlayBGM(SaveInfoManager.Instance.playerInfo.currentRoomBGM, true, 0.5f);
				EffectSpaceToRoomOut(haveNewCollect, ()=>
				{
					if (enableCamShaker)
					{
						CameraGroupController.Instance.mainCamShaker.StartCameraShake(true);
					}

					roomCtrl.EnableCameraStandby(true);
					UIRootController.Instance.ShowTouchBlock(false);
					CheckAndShowProgress(false, haveNewCollect, newCollecInfos, ()=>
					{
						UIRootController.Instance.ShowRoomHUD(true, SaveInfoManager.Instance.CheckCollectionNew(), haveNewCollect);
						SetRoomInteractionActive(true);

						// reset mouse position
						PlatformControllerManager.Instance.ResetCursorPosition();
						MainController.Instance.cursorCtrl.SetCursorActive( true );
					});
				});
			}
		});
	}

	/// <summary>
	/// Marks the redeem as received and saves before returning to the main menu; the failure
	/// handler below returns without saving.
	/// </summary>
	void OnGiftRegisterSuccess()
	{
		SaveInfoManager.Instance.playerInfo.isGetRedeem = true;
		SaveInfoManager.Instance.SaveGame();

		MainController.Instance.BackToMainMenu();
	}
	void OnGiftRegisterFailed()
	{
		MainController.Instance.BackToMainMenu();
	}

	/// <summary>
	/// 1. check last news collect to hero stay room
	/// 2. reset now room
	/// </summary>
	/// <param name="newCollectInfos"></param>
	private void ResetHerosPosition(bool haveNewCollect, List<CollectionInfo> newCollectInfos)
	{
		// Without new collections, the heroes go back to the saved room. Otherwise, for each new
		// collection, the progression rows of the star's mission group are scanned from the last
		// row back, and the first row whose star threshold is met and which names a hero room
		// wins; a later collection overrides an earlier one.
		if (!haveNewCollect)
		{
			roomCtrl.SetHerosStayRoom(SaveInfoManager.Instance.playerInfo.currentRoom);
			roomCtrl.ResetPetStayRoom();
			return;
		}

		string newRoomName = string.Empty;

		for (int i = 0; i < newCollectInfos.Count; ++i)
		{
			StarGoogleData starData = GoogleDataLinker.Instance.starGoogleDataView.GetData(newCollectInfos[i].stardId);
			if (starData == null)
				continue;

			List<ProgressionEditor> progressDatas = GoogleDataLinker.Instance.progressionEditorView.GetProgressDatas(starData.missionData.missionGroup);
			List<CollectionInfo> missionGroupColleInfos = SaveInfoManager.Instance.GetMissionGroupColleInfos(starData.missionData.missionGroup);

			if (progressDatas != null && missionGroupColleInfos != null)
			{
				// Example: rows with numOfStars 1, 3 and 5 and hero rooms "A", empty and "C", with
				// 4 stars collected in the group. Row 2 needs 5 and is skipped, row 1 qualifies
				// but names no room, and row 0 qualifies and gives "A".
				for (int j = progressDatas.Count - 1; j >= 0; j--)
				{
					if (progressDatas[j].numOfStars <= missionGroupColleInfos.Count)
					{
						if (!progressDatas[j].heroStayRoom.Equals(string.Empty))
						{
							newRoomName = progressDatas[j].heroStayRoom;
							break;
						}
					}
				}
			}

		}

		if (!newRoomName.Equals(string.Empty))
		{
			// The saved room changes only when SetHerosStayRoom returns true, so a name the room
			// controller rejects leaves currentRoom as it was.
			bool canReset = roomCtrl.SetHerosStayRoom(newRoomName);

			if (canReset)
			{
				SaveInfoManager.Instance.playerInfo.currentRoom = newRoomName;
				roomCtrl.ResetPetStayRoom();
			}
		}
	}

	private void GotoHeroStayRoom( System.Action callback )
	{
		// Scrolls the rooms over 1.5 seconds by the negative of the current room tile's world y,
		// blocking touches meanwhile; if no tile is found, the callback runs at once.
		RoomTileBase nowRoom = roomCtrl.GetShowRoomTile(SaveInfoManager.Instance.playerInfo.currentRoom);

		if (null != nowRoom)
		{
			UIRootController.Instance.ShowTouchBlock(true);
			roomCtrl.MoveRoomsToPosY(-nowRoom.cacheTrans.position.y, nowRoom, 1.5f, () =>
			{
				UIRootController.Instance.ShowTouchBlock(false);
				if (null != callback)
					callback();
			});
		}
		else
		{
			if (null != callback)
				callback();
		}
	}

	private void GotoDialogOffsetPos(bool developMode, string roomTileName ,float duration ,Action callback)
	{
		// Like GotoHeroStayRoom, but targets the tile's roomTileCameraPos y with a duration chosen
		// by the caller; developMode skips the move and calls back immediately.
		RoomTileBase nowRoom = roomCtrl.GetShowRoomTile(roomTileName);

		if (null != nowRoom && !developMode)
		{
			UIRootController.Instance.ShowTouchBlock(true);
			roomCtrl.MoveRoomsToPosY(-nowRoom.roomTileCameraPos.y, nowRoom, duration, () =>
			{
				UIRootController.Instance.ShowTouchBlock(false);
				if (null != callback)
					callback();
			});
		}
		else
		{
			if (null != callback)
				callback();
		}
	}

	/// <summary>
	/// 如果轉場回Room, 在有新收集的情況下，會先飛到新收集的Room，在Check Progress
	/// </summary>
	private void CheckAndShowProgress(bool forceShowPlayerInfo, bool isHaveNewColle, List<CollectionInfo> newCollectInfos, Action callback)
	{
		// With new collections, each one is marked isShow, the terminal's receive animation plays,
		// and the camera moves to the hero room before the progression check; without them, the
		// check runs at once. Both routes finish with the heroine projection check and then the
		// callback.
		Action<bool> backRoomProgress = (bool isHaveNew) =>
		{
			CheckProgression(() => 
			{
				roomCtrl.ChekHeroineProjection();

				if (callback != null)
					callback();
			}, false);
		};

		if (isHaveNewColle)
		{
			for (int i = 0; i < newCollectInfos.Count; i++)
			{
				newCollectInfos[i].isShow = true;
			}

			UIRootController.Instance.ShowTouchBlock(true);
			roomCtrl.roomSpaceTerminalCtrl.SpaceTerminalReceive(() =>
			{
				GotoHeroStayRoom(()=> 
				{
					UIRootController.Instance.ShowTouchBlock(false);
					backRoomProgress(true);
				});
			});
		}
		else
		{
			backRoomProgress(false);
		}
	}

	private void CheckCurrentMission(EnumMissionLevel missionLv)
	{
		// EnumMissionLevel values compare by their underlying numbers, so only a strictly higher
		// level advances the current mission, and the level being left is reported as complete
		// first.
		if (missionLv > SaveInfoManager.Instance.playerInfo.currentMission)
		{
			SocialController.Instance.ReportCompleteZone(SaveInfoManager.Instance.playerInfo.currentMission);
			AnalyticManager.Instance.SendGoogleEvent_CompleteZone(SaveInfoManager.Instance.playerInfo.currentMission);

			SaveInfoManager.Instance.playerInfo.currentMission = missionLv;
			spaceCtrl.ResetHintSection(false);
		}
	}

	/// <summary>
	/// Walks every progression row in table order. The first row whose star threshold is met, and
	/// whose storyReportId is non-empty, not yet seen and present in the story data, is recorded,
	/// becomes lastStoryId, and has its story played after the camera moves to the current room.
	/// Outside developMode the method returns right after starting that story, so each call plays
	/// at most one story and the callback runs when it ends. In developMode the loop carries on,
	/// starting every qualifying story and also reaching the callback after the loop.
	/// </summary>
	public void CheckProgression( Action callback, bool developMode=false)
	{
		bool needSave = false;

		List<ProgressionEditor> progressDatas = GoogleDataLinker.Instance.progressionEditorView.GetProgressDatas();
		for (int i = 0; i < progressDatas.Count; ++i)
		{
			List<CollectionInfo> missionGroupColleInfos = SaveInfoManager.Instance.GetMissionGroupColleInfos(progressDatas[i].missionGroup);

			// Example: a row with numOfStars 2 qualifies once its mission group holds 2 or more
			// collections.
			if (progressDatas[i].numOfStars <= missionGroupColleInfos.Count)
			{
				string storyId = progressDatas[i].storyReportId;

				if (!storyId.Equals(string.Empty) && !SaveInfoManager.Instance.playerInfo.storyReportIds.Contains(storyId))
				{
					if (!GoogleDataLinker.Instance.storyReportDataView.ContainsData(storyId))
					{
						Debug.LogError("CheckStoryReport GoogleStoryReportId is null:" + storyId);
						continue;
					}
					// The id is stored before its story plays, so later rows in this call and
					// later calls skip it.
					SaveInfoManager.Instance.playerInfo.storyReportIds.Add(storyId);
					needSave = true;

					//Finish Last
					AnalyticManager.Instance.SendProgressionComplete(SaveInfoManager.Instance.playerInfo.lastStoryId);
					// The previous lastStoryId is reported complete in analytics just before the
					// new id replaces it.
					AnalyticManager.Instance.SendProgressionStart(storyId);
					SaveInfoManager.Instance.playerInfo.lastStoryId = storyId;

					// Reaching Two_2 adds TUTORIAL_ROOMHUD, which EnterSpace removes on the next
					// trip to space.
					if (SaveInfoManager.Instance.playerInfo.lastStoryId.Equals("Two_2"))
					{
						//玩家收集2個星後第一次進入room 說對話的同時無法使用roomHUD
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.TUTORIAL_ROOMHUD);
					}

					// Update Avatar RandomTalk Progress
					SaveInfoManager.Instance.UpdateProgressAvataTalk(progressDatas[i]);
					
					GotoDialogOffsetPos(developMode, SaveInfoManager.Instance.playerInfo.currentRoom , 0.8f, () => 
					{
						CheckStoryProgress(storyId, () =>
						{
							if (callback != null)
							{
								// The save happens only here, and only when a callback was given;
								// with a null callback, the newly recorded story id is not saved
								// by this branch.
								if (needSave && !developMode)
									SaveInfoManager.Instance.SaveGame();

								callback();
							}
						},developMode);
					});

					if(developMode==true)
						continue;
					else
						return;
				}
			}
		}

		if (callback != null)
		{
			if (needSave)
				SaveInfoManager.Instance.SaveGame();
			
			callback();
		}
	}
	
	/// <summary>
	/// Same scan as CheckProgression but for spaceStoryId, with no analytics or lastStoryId
	/// changes. It returns true when a story was started, which EnterSpace uses to decide whether
	/// to save. In developMode every qualifying story plays, with talking skipped.
	/// </summary>
	public bool CheckSpaceProgress(Action callback, bool developMode=false)
	{
		bool isHave = false;
		// Progress
		List<ProgressionEditor> progressDatas = GoogleDataLinker.Instance.progressionEditorView.GetProgressDatas();
		for (int i = 0; i < progressDatas.Count; ++i)
		{
			List<CollectionInfo> missionGroupColleInfos = SaveInfoManager.Instance.GetMissionGroupColleInfos(progressDatas[i].missionGroup);

			if (progressDatas[i].numOfStars <= missionGroupColleInfos.Count)
			{
				string storyId = progressDatas[i].spaceStoryId;

				if (!string.IsNullOrEmpty(storyId) && !SaveInfoManager.Instance.playerInfo.storyReportIds.Contains(storyId))
				{
					if (!GoogleDataLinker.Instance.storyReportDataView.ContainsData(storyId))
					{
						Debug.LogError("CheckSpaceProgress GoogleStoryReportId is null:" + storyId);
						continue;
					}

					SaveInfoManager.Instance.playerInfo.storyReportIds.Add(storyId);

					isHave = true;

					bool skipTalking = false;

					if(developMode)
					{
						skipTalking = true;
					}

					CheckStoryProgress(storyId, () =>
					{
						if (callback != null)
						{
							callback();
						}
					}, skipTalking);

					if(!developMode)
						return isHave;
				}
			}
		}
		
		// no talk
		if (callback != null)
		{
			callback();
		}

		return isHave;
	}

	/// <summary>
	/// Picks a story id for a room avatar: the fixed free-mode ids in FREE post mode, otherwise the
	/// saved current talk. When that id is empty, the progression row named by lastStoryId supplies
	/// its random talk, provided the row's star threshold is met. An id missing from the story
	/// data, or no id at all, ends with just the callback.
	/// </summary>
	public void CheckAvatarTalkProgress(EnumRoomAvatar avatarType, Action callback)
	{
		Action funcEnd = () =>
		{
			if (callback != null)
				callback();
		};

		string googleStoryReportId = string.Empty;

		bool isFree=(SaveInfoManager.Instance.playerInfo.postMode == EnumPostMode.FREE);
		switch (avatarType)
		{
			case EnumRoomAvatar.HERO:
				googleStoryReportId = isFree? ConstValue.FREEMODE_HEROTALK : SaveInfoManager.Instance.playerInfo.currentHeroTalk;
				break;
			case EnumRoomAvatar.HEROINE:
				googleStoryReportId = isFree? ConstValue.FREEMODE_HEROINETALK :  SaveInfoManager.Instance.playerInfo.currentHeroineTalk;
				break;
		}

		//if story talk done ,random show talk from the progression now mission
		if (string.IsNullOrEmpty(googleStoryReportId))
		{
			// Progression rows are looked up here by story id, the same value CheckProgression
			// stores in lastStoryId.
			ProgressionEditor nowProgress = GoogleDataLinker.Instance.progressionEditorView.GetProgressData(SaveInfoManager.Instance.playerInfo.lastStoryId);
			if (nowProgress != null)
			{
				List<CollectionInfo> missionGroupColleInfos = SaveInfoManager.Instance.GetMissionGroupColleInfos(nowProgress.missionGroup);

				if (nowProgress.numOfStars <= missionGroupColleInfos.Count)
				{
					switch (avatarType)
					{
						case EnumRoomAvatar.HERO:
							googleStoryReportId = nowProgress.randomTalkHero;
							break;
						case EnumRoomAvatar.HEROINE:
							googleStoryReportId = nowProgress.randomTalkLisa;
							break;
					}
				}
			}

		}


		if (!string.IsNullOrEmpty(googleStoryReportId))
		{
			if (!GoogleDataLinker.Instance.storyReportDataView.ContainsData(googleStoryReportId))
			{
				Debug.LogError("CheckAvatarTalkProgress GoogleStoryReportId is null:" + googleStoryReportId);
				funcEnd();

				return;
			}

			if (googleStoryReportId.Equals(string.Empty))
			{
				Debug.LogError("CheckAvatarTalkProgress avatarType ERROR: " + avatarType);
				funcEnd();

				return;
			}

			AnalyticManager.Instance.SendRoomProp(googleStoryReportId);
			CheckStoryProgress(googleStoryReportId, () =>
			{
				funcEnd();
			}, false);
		}
		else
		{
			Debug.LogWarning("CheckAvatarTalkProgress StoryId is Empty");
			funcEnd();
		}
	}

	/// <summary>
	/// Returns the furthest progression row reached in the mission group of the last scanned star:
	/// rows are scanned from the end, and the first whose threshold is met is returned. Example:
	/// thresholds 1, 3 and 5 with 3 collected return the row needing 3. Returns null when
	/// lastStarId is empty or no row qualifies.
	/// </summary>
	public ProgressionEditor GetNowProgress()
	{
		if (string.IsNullOrEmpty(SaveInfoManager.Instance.playerInfo.lastStarId))
		{
			Debug.LogWarning("GetNowProgress lastStarId is Empty");
			return null;
		}
		
		StarGoogleData starGoogleData = GoogleDataLinker.Instance.starGoogleDataView.GetData(SaveInfoManager.Instance.playerInfo.lastStarId);
		
		List<ProgressionEditor> progressDatas = GoogleDataLinker.Instance.progressionEditorView.GetProgressDatas(starGoogleData.missionData.missionGroup);
		if(progressDatas != null)
		{
			for (int i = progressDatas.Count - 1; i >= 0; --i)
			{
				ProgressionEditor progress = progressDatas[i];
				List<CollectionInfo> missionGroupColleInfos = SaveInfoManager.Instance.GetMissionGroupColleInfos(progress.missionGroup);

				if (progress.numOfStars <= missionGroupColleInfos.Count)
				{
					return progress;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Schema
	/// story_progress 1..n
	/// 撰寫範例: P1 -> P2 -> S1 -> P3 -> S2 , P1 -> P2 是同一回合, 所以不會多一個NEXT按鈕
	/// 														 , S2 是另一回合, 出現NEXT按鈕
	/// 
	/// third_warp
	/// 在StoryParser解析時, 如果該行出現third_warp, 代表Story執行完畢
	/// 
	/// </summary>
	/// <param name="storyId"></param>
	/// <param name="callback"></param>
	/// <param name="skipStory"></param>
	public void CheckStoryProgress( string storyId, Action callback, bool skipStory=false)
	{
		// Loads the story rows for the id. When there are none, the callback still runs so the
		// caller's chain continues, and an error is logged.
		List<StoryReportData> storyProgress = GoogleDataLinker.Instance.storyReportDataView.GetDatas(storyId);

		if (storyProgress == null)
		{
			if (callback != null)
			{
				callback();
			}
			Debug.LogError("CheckStoryProgress storyProgress null");
			return;
		}
		
		//檢查MissionGroup可能放在任何的位置, 確認是否解鎖, 如果沒解鎖直接秀出對話
		for (int i = 0; i < storyProgress.Count; ++i)
		{
			// When the story contains a check-mission row, every mission-group row is tested. The
			// first whose prerequisites are not met replaces the whole story with a single
			// locked-mission line, and the callback runs when that dialog closes. Only the first
			// check-mission row is considered.
			if ( storyProgress[i].triggerEvent.Equals(ConstValue.SUBTRIGGER_CHECK_MISSION) )
			{
				for (int j = 0; j < storyProgress.Count; ++j)
				{
					if ( storyProgress[j].triggerEvent.Equals(ConstValue.STORYTRIGGER_MISSIONGROUP) )
					{
						MissionData nextMissionEditor = GoogleDataLinker.Instance.missionDataView.GetMissionDataByGroup( storyProgress[j].eventId );

						if (null == nextMissionEditor)
						{
							Debug.LogError("CheckStoryProgress TriggerEvent MissionGroup ERROR: "+ storyId);
							break;
						}
						else if (!SaveInfoManager.Instance.CheckMissionGroupPreMission(nextMissionEditor))
						{
							List<StoryReportData> storyReportList = new List<StoryReportData>();
							StoryReportData storyReport = new StoryReportData();
							{
								storyReport.type = EnumStoryReportType.DIALOGUE;
								storyReport.avatar = ConstValue.UNABLE_MISSION_AVATAR_IMG;
								storyReport.dialoguer = "Hero";
								storyReport.locKey = ConstValue.LOCKEY_LOCKMESSAGE + nextMissionEditor.missionId;
							}
							storyReportList.Add(storyReport);
							UIRootController.Instance.ShowStoryReportDialog(
								storyReportList, true , callback , EnumDialogTransferIcon.disable);

							return;
						}
					}
				}

				break;
			}
		}

		bool isEntry = true;

		int lastIdx = 0;
		int nowIdx = 0;

		Debug.Log(string.Format("ExecuteStoryProcess  StoryId[{0}] Count[{1}]", storyId, storyProgress.Count));
		// The talk-end event is sent as soon as ExecuteStoryProcess returns, which can be while
		// the story is still waiting on dialogs or cutscenes.
		AnalyticManager.Instance.SendGameTalkStart(storyId);
		ExecuteStoryProcess( storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
		AnalyticManager.Instance.SendGameTalkEnd(storyId);

		if (storyId == "One_5")
		{
			AnalyticManager.Instance.LogFbEventStory(storyId);
		}
	}
	
	/// <summary>
	/// Plays a story in batches. Rows are collected from lastIdx up to a row with one of the listed
	/// trigger events, or up to the final row. That slice, minus SKIP rows, is shown as one dialog;
	/// then the final row's trigger runs and the walk continues after it. Example: rows dialogue,
	/// dialogue, cutscene, dialogue show rows 0 to 2, play the cutscene, show row 3, and then, with
	/// the index past the end, call the callback.
	/// </summary>
	private void ExecuteStoryProcess( List<StoryReportData> storyProgress, int lastIdx, int nowIdx, Action callback, bool isEntry, bool skipStory)
	{
		bool isExecute = false;

		// Past the end of the list the story is finished; this is the only place this method
		// invokes the story's callback.
		if (storyProgress.Count <= nowIdx)
		{
			if (callback != null)
				callback();
			
			return;
		}

		if (nowIdx == storyProgress.Count - 1 )
		{
			isExecute = true;
		}

		// A FREEMODE row is not in this list, so it ends a batch only when it is the final row.
		if (storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_CUTSCENE)
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_INGAMECUTSCENE)
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_ROOM)
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_ROOMSTATE)
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_HEROINE_SHOW)
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_GOTOROOMTILE)
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_RESET_HEROPOS)
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_DETECTOR_TURNON)
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_DETECTOR_TURNOFF)
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_ROOMBGM_PLAY)
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_SPACEBGM_PLAY)
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_CHANGEPANEL)
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_RATEUS)
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_GAMEPROGRESS)
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_MISSIONGROUP) 
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_MAINCAM_EFFECT)
			|| storyProgress[nowIdx].triggerEvent.Equals(ConstValue.STORYTRIGGER_DEMO_END)
			)
		{
			isExecute = true;
		}
		
		if (isExecute)
		{
			StoryReportData nowStory = storyProgress[nowIdx];
			// Example: lastIdx 0 and nowIdx 2 copy three rows, including the trigger row itself.
			List<StoryReportData> tempStoryProgress = storyProgress.GetRange(lastIdx, nowIdx - lastIdx + 1);

			// Both indices move past the trigger row before excuteEvent is built, so every
			// recursive call made from it resumes at the following row with an empty batch.
			nowIdx++; lastIdx = nowIdx;

			// Each branch either continues the story itself after its asynchronous step and
			// returns, or falls through to the shared continuation at the end. With skipStory the
			// waits, dialogs and cutscenes are skipped, but state changes such as rooms, voltage,
			// progress flags and mission groups still apply.
			System.Action excuteEvent = () =>
			{
				if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_CUTSCENE))
				{
					if (skipStory)
					{
						ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						return;
					}

					UIRootController.Instance.ShowTouchBlock(true);
					CinemaCutsceneController.Instance.PlaySlideCutscene(nowStory.eventId,
						() =>
						{
							UIRootController.Instance.ShowTouchBlock(false);
							ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						});
					return;
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_INGAMECUTSCENE))
				{
					if (skipStory)
					{
						ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						return;
					}

					try
					{
						// Enum.Parse throws ArgumentException for an unknown name; the catch logs
						// a warning, and the story continues without a cutscene.
						EnumRoomCutscene roomCSId = (EnumRoomCutscene)System.Enum.Parse(typeof(EnumRoomCutscene), nowStory.eventId);

						UIRootController.Instance.ShowTouchBlock(true);
						roomCtrl.PlayRoomCutscene(roomCSId, 
							() =>
						{
							UIRootController.Instance.ShowTouchBlock(false);
							ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						});
						return;
					}
					catch (ArgumentException)
					{
						Debug.LogWarning("TriggerEvent Cutscene id ERROR: " + nowStory.eventId);
					}
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_ROOM))
				{
					if (skipStory)
					{
						SaveInfoManager.Instance.AddRoom(nowStory.eventId);
						roomCtrl.ShowRoomsAniState();

						ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						return;
					}

					UIRootController.Instance.ShowTouchBlock(true);
					// When OpenRoom returns false, the story continues at once and this branch
					// does not record the room; when it returns true, the room is added only after
					// its opening finishes.
					bool isCurrentRoom = roomCtrl.OpenRoom(nowStory.eventId, () =>
					{
						UIRootController.Instance.ShowTouchBlock(false);
						SaveInfoManager.Instance.AddRoom(nowStory.eventId);

						ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
					});

					if (!isCurrentRoom)
					{
						ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
					}
					return;
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_ROOMSTATE))
				{
					// An unrecognised id leaves the voltage state unchanged, but the 2-second wait
					// below still happens when the story is not skipped.
					switch (nowStory.eventId)
					{
						case "RoomState_Weak":
							SaveInfoManager.Instance.playerInfo.roomVoltageState = VoltageState.WEAK;
							roomCtrl.ShowRoomsAniState();
							break;
						case "RoomState_Stable":
							SaveInfoManager.Instance.playerInfo.roomVoltageState = VoltageState.STABLE;
							roomCtrl.ShowRoomsAniState();
							break;
						case "RoomState_Unstable":
							SaveInfoManager.Instance.playerInfo.roomVoltageState = VoltageState.UNSTABLE;
							roomCtrl.ShowRoomsAniState();
							break;
						case "RoomState_Alert":
							SaveInfoManager.Instance.playerInfo.roomVoltageState = VoltageState.ALERT;
							roomCtrl.ShowRoomsAniState();
							break;
						case "RoomState_Blackout":
							SaveInfoManager.Instance.playerInfo.roomVoltageState = VoltageState.BLACKOUT;
							roomCtrl.ShowRoomsAniState();
							break;
						case "RoomState_Memory":
							SaveInfoManager.Instance.playerInfo.roomVoltageState = VoltageState.MEMORY;
							roomCtrl.ShowRoomsAniState();
							break;
					}

					if (skipStory)
					{
						ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						return;
					}

					UIRootController.Instance.ShowTouchBlock(true);
					StartCoroutine(TSUtil.WaitForSeconds(2.0f, () =>
					{
						UIRootController.Instance.ShowTouchBlock(false);
						ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
					}));
					return;
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_HEROINE_SHOW))
				{
					// Any id other than HeroineShow removes the flag.
					if (nowStory.eventId.Equals("HeroineShow"))
					{
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.HEROINE_SHOW);
						roomCtrl.ChekHeroineProjection();
					}
					else
					{
						SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.HEROINE_SHOW);
					}
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_GOTOROOMTILE))
				{
					if (skipStory)
					{
						ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						return;
					}

					GotoDialogOffsetPos(skipStory, nowStory.eventId, 1.5f, () =>
					{
						ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
					});

					return;
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_RESET_HEROPOS))
				{
					bool canReset = roomCtrl.SetHerosStayRoom(nowStory.eventId);

					if (canReset)
					{
						SaveInfoManager.Instance.playerInfo.currentRoom = nowStory.eventId;
						roomCtrl.ResetPetStayRoom();
					}
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_DETECTOR_TURNON))
				{
					// TURNON and TURNOFF are mirror images: they swap the ENABLE_DETECTOR and
					// ENABLE_BLACKOUT flags and switch the glitch off or on.
					SaveInfoManager.Instance.AddProgress(EnumGameProgress.ENABLE_DETECTOR);
					SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.ENABLE_BLACKOUT);
					UIRootController.Instance.ExecuteGlitch(false);
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_DETECTOR_TURNOFF))
				{
					SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.ENABLE_DETECTOR);
					SaveInfoManager.Instance.AddProgress(EnumGameProgress.ENABLE_BLACKOUT);
					UIRootController.Instance.ExecuteGlitch(true);
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_ROOMBGM_PLAY))
				{
					try
					{
						AudioBGM.AudioCallType nowBGM = (AudioBGM.AudioCallType)System.Enum.Parse(typeof(AudioBGM.AudioCallType), nowStory.eventId);

						//處理沒進入Room的情況 => 解法之一: 進去Room的時候再判斷一次Story Progress，如果有過就按照storyId秀BGM
						if(null==roomCtrl)
						{
							Debug.Log("STORYTRIGGER_ROOMBGM_PLAY but no room");
						}
						else if (roomCtrl.cacheGameObj.activeSelf)
						{
							AudioController.Instance.PlayRoomBGMByTriggerEvent(nowBGM);
						}
						
						// The BGM is stored even when the room is not active, and BackRoom plays
						// currentRoomBGM on the next return.
						SaveInfoManager.Instance.playerInfo.currentRoomBGM = nowBGM;
					}
					catch (ArgumentException)
					{
						Debug.LogWarning("TriggerEvent RoomBGMPlay id ERROR: " + nowStory.eventId);
					}
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_SPACEBGM_PLAY))
				{
					try
					{
						AudioBGM.AudioCallType nowBGM = (AudioBGM.AudioCallType)System.Enum.Parse(typeof(AudioBGM.AudioCallType), nowStory.eventId);

						//處理沒進入Space的情況 => 解法之一: 進去Space的時候再判斷一次Story Progress，如果有過就按照storyId秀BGM
						if(null==spaceCtrl)
						{
							Debug.Log("STORYTRIGGER_SPACEBGM_PLAY but no space");
						}
						else if (null != spaceCtrl && spaceCtrl.cacheGameObj.activeSelf)
						{
							AudioController.Instance.PlaySpaceBGMByTriggerEvent(nowBGM);
						}
						// Stored for EnterSpace, which plays currentSpaceBGM after its fade-in.
						SaveInfoManager.Instance.playerInfo.currentSpaceBGM = nowBGM;
					}
					catch (ArgumentException)
					{
						Debug.LogWarning("TriggerEvent SpaceBGMPlay id ERROR: " + nowStory.eventId);
					}
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_CHANGEPANEL))
				{
					if (skipStory)
					{
						ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						return;
					}

					// The named fades take 0.5 seconds behind a touch block; the Goto variants
					// switch instantly.
					if (nowStory.eventId.Equals("FadeToBlack"))
					{
						UIRootController.Instance.ShowTouchBlock(true);
						UIRootController.Instance.FadeToBlack(true, 0.5f, () =>
						{
							UIRootController.Instance.ShowTouchBlock(false);
							ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						});
						return;
					}
					else if (nowStory.eventId.Equals("FadeFromBlack"))
					{
						UIRootController.Instance.ShowTouchBlock(true);
						UIRootController.Instance.FadeToBlack(false, 0.5f, () =>
						{
							UIRootController.Instance.ShowTouchBlock(false);
							ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						});
						return;
					}
					else if (nowStory.eventId.Equals("GotoBlack"))
					{
						UIRootController.Instance.GotoBlack();
						ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						return;
					}
					else if (nowStory.eventId.Equals("FadeToWhite"))
					{
						UIRootController.Instance.ShowTouchBlock(true);
						UIRootController.Instance.FadeToColor(Color.white, true, 0.5f, () =>
						{
							UIRootController.Instance.ShowTouchBlock(false);
							ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						});
						return;
					}
					else if (nowStory.eventId.Equals("FadeFromWhite"))
					{
						UIRootController.Instance.ShowTouchBlock(true);
						UIRootController.Instance.FadeToColor(Color.white, false, 0.5f, () =>
						{
							UIRootController.Instance.ShowTouchBlock(false);
							ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						});
						return;
					}
					else if (nowStory.eventId.Equals("GotoWhite"))
					{
						UIRootController.Instance.GotoWhite();
						ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						return;
					}
					else if (nowStory.eventId.Equals("FadeToNow"))
					{
						UIRootController.Instance.ShowTouchBlock(true);
						// The Now variants fade using the panel's current color.
						UIRootController.Instance.FadeToColor(UIRootController.Instance.changePanel.color, true, 0.5f, () =>
						{
							UIRootController.Instance.ShowTouchBlock(false);
							ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						});
						return;
					}
					else if (nowStory.eventId.Equals("FadeFromNow"))
					{
						UIRootController.Instance.ShowTouchBlock(true);
						UIRootController.Instance.FadeToColor(UIRootController.Instance.changePanel.color, false, 0.5f, () =>
						{
							UIRootController.Instance.ShowTouchBlock(false);
							ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						});
						return;
					}
					else
					{
						Color tempColor = Color.white;
						// Any other id is parsed as an HTML color, such as "#FF0000" or "red". If
						// parsing fails, only the error is logged, and this branch makes no
						// further ExecuteStoryProcess call.
						bool rt = ColorUtility.TryParseHtmlString(nowStory.eventId, out tempColor);

						if (rt)
						{
							UIRootController.Instance.GotoColor(tempColor);
							ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);	
						}
						else
						{
							Debug.LogError("Story ChangePanel Color Error: " + nowStory.eventId);
						}
						return;
					}
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_RATEUS))
				{
					ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
					return;
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_GAMEPROGRESS))
				{
					// These flags are read later; for example, TUTORIAL_MISSION, TUTORIAL_DETECTOR
					// and TUTORIAL_FILTER choose the tutorial that EnterSpace runs on the next
					// trip to space.
					if (nowStory.eventId.Equals(ConstValue.SUBTRIGGER_MISSIONTUTORIAL))
					{
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.TUTORIAL_MISSION);
					}
					else if (nowStory.eventId.Equals(ConstValue.SUBTRIGGER_DETECTOR))
					{
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.TUTORIAL_DETECTOR);
					}
					else if (nowStory.eventId.Equals(ConstValue.SUBTRIGGER_FILTER))
					{
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.TUTORIAL_FILTER);
					}
					else if (nowStory.eventId.Equals(ConstValue.SUBTRIGGER_PAYWALL))
					{
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.PAYWALL);
					}
					else if (nowStory.eventId.Equals(ConstValue.SUBTRIGGER_REMOTE_PAYWALL))
					{
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.REMOTE_PAYWALL);
					}
					else if (nowStory.eventId.Equals(ConstValue.SUBTRIGGER_FINALMISSION))
					{
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.FINAL_MISSION);
						// Applied at once, so the camera shake and hot HUD start without waiting
						// for the next StartGame.
						ResetFinalMissionState();
					}
					else if (nowStory.eventId.Equals(ConstValue.SUBTRIGGER_UI_TARGET_SECTION))
					{
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.UI_TARGET_SECTION);
						UIRootController.Instance.spaceHUDCtrl.targetCtrl.sectionBase.isShowUnlock = true;
						// The section hint flag is set only when the story is actually played.
						if (!skipStory)
							SaveInfoManager.Instance.AddProgress(EnumGameProgress.HINT_TARGET_SECTION);
					}
					else if (nowStory.eventId.Equals(ConstValue.SUBTRIGGER_UI_TARGET_ZONE))
					{
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.UI_TARGET_ZONE);
						UIRootController.Instance.spaceHUDCtrl.targetCtrl.zoneBase.isShowUnlock = true;
					}
					else if (nowStory.eventId.Equals(ConstValue.SUBTRIGGER_ROOMMOVE_KEYBOARD_TUTORIAL))
					{
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.TUTORIAL_ROOMMOVE_KEYBOARD);
					}
					else if (nowStory.eventId.Equals(ConstValue.SUBTRIGGER_ROOMPROP_TUTORIAL))
					{
						SaveInfoManager.Instance.AddProgress(EnumGameProgress.TUTORIAL_ROOMPROP);
					}
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_MISSIONGROUP))
				{
					// A group that was already added, or one with no mission data, falls through
					// to the shared continuation. A new group whose prerequisites are met is added
					// under the level converted from its series, may advance the current mission,
					// and shows an unlock note. A new group with unmet prerequisites shows the
					// locked line instead.
					MissionData nextMissionEditor = GoogleDataLinker.Instance.missionDataView.GetMissionDataByGroup(nowStory.eventId);

					if (null == nextMissionEditor)
					{
						Debug.LogError("TriggerEvent MissionGroup ERROR: " + nowStory.eventId);
					}
					else if (!SaveInfoManager.Instance.CheckMissionGroup(nextMissionEditor.missionGroup))
					{
						if (SaveInfoManager.Instance.CheckMissionGroupPreMission(nextMissionEditor))
						{
							EnumMissionLevel nowMlv = SaveInfoManager.Instance.SeriesConvertToMissionLevel(nextMissionEditor.series);

							SaveInfoManager.Instance.AddMissionGroup((int)nowMlv, nextMissionEditor.missionGroup, false);
							
							CheckCurrentMission(nowMlv);

							if (skipStory)
							{
								ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
								return;
							}

							List<StoryReportData> storyReportList = new List<StoryReportData>();
							StoryReportData storyReport = new StoryReportData();
							{
								storyReport.type = EnumStoryReportType.NOTE;
								storyReport.avatar = ConstValue.SYSTEM_AVATAR_IMG;
								storyReport.dialoguer = "Ship";
								storyReport.locKey = ConstValue.LOCKEY_UNLOCKMESSAGE + nextMissionEditor.missionId;
							}
							storyReportList.Add(storyReport);

							EnumDialogTransferIcon transferIcon = EnumDialogTransferIcon.disable;
							// Groups other than Main, Sub and Iap keep the disabled icon.
							switch (nextMissionEditor.group)
							{
								case EnumStarGroup.Main:
									transferIcon = EnumDialogTransferIcon.main;
									break;
								case EnumStarGroup.Sub:
									transferIcon = EnumDialogTransferIcon.sub;
									break;
								case EnumStarGroup.Iap:
									transferIcon = EnumDialogTransferIcon.iap;
									break;
							}

							UIRootController.Instance.ShowStoryReportDialog(storyReportList, true, () =>
							{
								ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
							}, transferIcon);

							return;
						}
						else
						{
							if (skipStory)
							{
								// Setting isEntry to false here makes the following batches open
								// as continuations.
								isEntry = false;
								ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
								return;
							}

							List<StoryReportData> storyReportList = new List<StoryReportData>();
							StoryReportData storyReport = new StoryReportData();
							{
								storyReport.type = EnumStoryReportType.DIALOGUE;
								storyReport.avatar = ConstValue.UNABLE_MISSION_AVATAR_IMG;
								storyReport.dialoguer = "Hero";
								storyReport.locKey = ConstValue.LOCKEY_LOCKMESSAGE + nextMissionEditor.missionId;
							}
							storyReportList.Add(storyReport);

							UIRootController.Instance.ShowStoryReportDialog(storyReportList, isEntry, () =>
							{
								// After the lock line, the walk continues with isEntry false, like
								// the batches that follow a first dialog.
								ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, false, skipStory);
							}, EnumDialogTransferIcon.disable);
						}
						return;
					}
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_MAINCAM_EFFECT))
				{
					if ( nowStory.eventId.Equals("GlitchOn") )
					{
						CameraGroupController.Instance.EnableMainCamGlitch(true);
					}
					else if ( nowStory.eventId.Equals("GlitchOff") )
					{
						CameraGroupController.Instance.EnableMainCamGlitch(false);
					}
				}
				else if (nowStory.triggerEvent.Equals(ConstValue.STORYTRIGGER_FREEMODE))
				{
					// Shown only on the first free-mode visit; later visits go straight on.
					if (!SaveInfoManager.Instance.playerInfo.isFirstFreeMode)
					{
						ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
						return;
					}

					Action ShowFreeModeNoti = () =>
					{
						string localKey_Desp = "UIFreeMode_Description";
						if (PlatformManager.nowPlatform == EnumPlatform.PC)
						{
							localKey_Desp = "UIFreeMode_DescriptionSteam";
						}

						UINotificationFullController.Setting setting = new UINotificationFullController.Setting
						{
							TitleLocalKey = "UIFreeMode_Title",
							MessageLocalKey = localKey_Desp,
							OkLocalKey = "UIFreeMode_Confirm",
							OnOkClick = () =>
							{

							},
							ShowCallback = () =>
							{
								// The flag is cleared and saved as soon as the notification
								// appears, so it will not be shown again even if the game quits
								// before it is closed.
								SaveInfoManager.Instance.playerInfo.isFirstFreeMode = false;
								SaveInfoManager.Instance.SaveGame();
							},
							EndCallback = () =>
							{
								// The story resumes only from EndCallback, after room interaction
								// has been restored.
								SetRoomInteractionActive(true);
								ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
							}
						};

						SetRoomInteractionActive(false);
						UIRootController.Instance.notificationFullCtrl.Show(setting);
					};
					ShowFreeModeNoti();
					return;
				}
				
				ExecuteStoryProcess(storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);

			};

			// With skipStory, the batch's dialog is never shown and the trigger runs at once.
			if (skipStory)
			{
				excuteEvent();
			}
			else
			{
				if (tempStoryProgress.Count > 0)
				{
					// SKIP rows are never displayed, and the type of the first remaining row picks
					// the dialog kind for the whole batch.
					tempStoryProgress.RemoveAll(t => t.type == EnumStoryReportType.SKIP);
				}
				if (tempStoryProgress.Count > 0)
				{
					switch (tempStoryProgress[0].type)
					{
						case EnumStoryReportType.DIALOGUE:
						case EnumStoryReportType.ITEM:
						case EnumStoryReportType.NOTE:
							UIRootController.Instance.ShowStoryReportDialog(tempStoryProgress, isEntry, () =>
							{
								// isEntry is a captured parameter, so clearing it here also makes
								// every later batch in this story open as a continuation.
								isEntry = false;
								excuteEvent();
							}, EnumDialogTransferIcon.disable);
							break;
						case EnumStoryReportType.SPACEDIALOG:
							UIRootController.Instance.ShowSpaceDialogue(tempStoryProgress, isEntry, () =>
							{
								isEntry = false;
								excuteEvent();
							});
							break;
						case EnumStoryReportType.SKIP:
							excuteEvent();
							break;
					}

				}
				else
				{
					// A batch made only of SKIP rows runs its trigger directly.
					excuteEvent();
				}
			}
		}
		else
		{
			// Rows without a trigger only advance the index, and each one adds a nested
			// synchronous call until a batch ends.
			nowIdx++;
			ExecuteStoryProcess( storyProgress, lastIdx, nowIdx, callback, isEntry, skipStory);
		}
	}

	//last Mission Tab:[false] New Mission Tab
	public void CheckMission(bool isShowMissionDone, Action callback, string starId="", bool developMode=false)
	{
		// Rebuilds mission state from the collection data, one tab per mission level, so
		// tabMissionInfos holds five lists. Each mission row of every collected group is matched
		// to a saved MissionInfo or gets a new one. A new one is done immediately when its star is
		// the starId just scanned, and is otherwise listed as new for its tab; an existing one
		// becomes done once its star is collected. Outside developMode the method then saves if
		// anything changed and shows either the completed missions or the tabs with new missions.
		List<MissionInfo>[] tabMissionInfos = new List<MissionInfo>[5];
		List<MissionInfo> completeMissionInfos = new List<MissionInfo>();

		bool needSave = false;
		Dictionary<string, List<CollectionInfo>>[] missionTabInfos = SaveInfoManager.Instance.playerInfo.collectionInfos;

		for (int i = 0; i < tabMissionInfos.Length; ++i)
		{
			tabMissionInfos[i] = new List<MissionInfo>();
		}
		
		for (int iTab = 0; iTab < missionTabInfos.Length; ++iTab)
		{
			EnumMissionLevel nowChapter = EnumMissionLevel.M1;
			try
			{
				// Enum.Parse accepts a numeric string, so tab index 2 becomes the EnumMissionLevel
				// whose underlying value is 2.
				nowChapter = (EnumMissionLevel)System.Enum.Parse(typeof(EnumMissionLevel), iTab.ToString());
			}
			catch
			{
				Debug.LogError("CheckMission collectionInfos missionTab EnumParse ERROR");
				break;
			}

			List<MissionInfo> nowMissionInfos = SaveInfoManager.Instance.GetMissionTabList(nowChapter);
			
			foreach (KeyValuePair<string , List<CollectionInfo>> nowMissionGroup in missionTabInfos[iTab])
			{
				List<MissionData> missionGroupDatas = GoogleDataLinker.Instance.missionDataView.GetMissionGroupDatas(nowMissionGroup.Key);

				//missionGroup contain Mission row
				for (int i = 0; i < missionGroupDatas.Count; ++i)
				{
					//share star database
					StarGoogleData starData = GoogleDataLinker.Instance.starGoogleDataView.GetDataByMissionID(missionGroupDatas[i].missionId);
					if (null == starData)
					{
						Debug.LogError("CheckMission starData null missionId: " + missionGroupDatas[i].missionId);
						continue;
					}

					EnumPostMode nowPostMode = SaveInfoManager.Instance.playerInfo.postMode;
					MissionInfo missionInfo = nowMissionInfos.Find(
						t => t.missionId == missionGroupDatas[i].missionId
					);
					if (null == missionInfo)
					{
						// In free post mode, no new Earth mission is created.
						if (starData.starId.Equals(ConstValue.EARTH_STARID) && nowPostMode == EnumPostMode.FREE)
						{
							//在freemode中會亂到Subgroup,不顯示地球Mission
							continue;
						}

						//create new Mission Info
						missionInfo = new MissionInfo();
						missionInfo.starId = starData.starId;
						missionInfo.missionId = missionGroupDatas[i].missionId;
						needSave = true;

						//is found , put to done array
						if (starId.Equals(starData.starId))
						{
							missionInfo.isDone = true;
							completeMissionInfos.Add(missionInfo);
						}
						else
						{
							missionInfo.isDone = false;

							tabMissionInfos[iTab].Add(missionInfo);
						}

						nowMissionInfos.Add(missionInfo);

						//Analytic Add SubMission
						if (missionGroupDatas[i].group == EnumStarGroup.Sub)
						{
							AnalyticManager.Instance.SendAddSubMission(nowMissionGroup.Key);
						}
					}
					else
					{
						// check done
						if ( !missionInfo.isDone && null != SaveInfoManager.Instance.GetCollectionInfo(starData.starId) )
						{
							//change mode to done
							missionInfo.isDone = true;
							needSave = true;
							completeMissionInfos.Add(missionInfo);
							
							// developMode skips hint completion, and it also skips the save and
							// the screens below.
							if (!developMode)
							{
								// after create new mission check hint done
								HintV2Manager.Instance.CompleteHintV2(missionInfo.starId);
							}
						}
					}
				}
			}
		}

		if (developMode)
		{
			if (callback != null)
				callback();
			
			return;
		}

		if (needSave)
			SaveInfoManager.Instance.SaveGame();

		// With isShowMissionDone set and nothing completed, the callback runs without opening any
		// screen.
		if ( isShowMissionDone )
		{
			if (completeMissionInfos.Count == 0)
			{
				if (callback != null)
				{
					callback();
				}

				return;
			}

			UIRootController.Instance.ShowMissionDone( completeMissionInfos, () =>
	        {
				if (callback != null)
					callback();
			});
		}
		else
		{
			// The star of the hint in progress is passed along to the mission screen; with no hint
			// in progress, an empty id is passed.
			string newMissionHintId = HintV2Manager.Instance.hintV2Info.isProcess ? HintV2Manager.Instance.hintV2Info.nowStarId : string.Empty;

			UIRootController.Instance.ShowMission( tabMissionInfos ,()=> 
			{
				if (callback != null)
					callback();
			}, newMissionHintId);
		}
	}

	public void EffectSpaceToRoomIn(bool isEnding, Action callback)
	{
		// The ending skips the fade and only waits 0.3 seconds.
		if (isEnding)
		{
			StartCoroutine(TSUtil.WaitForSeconds(0.3f, callback));
		}
		else
		{
			UIRootController.Instance.FadeToBlack(true, 0.3f, callback, true);
		}
	}

	public void EffectSpaceToRoomOut(bool haveNewCollect, Action callback)
	{
		// The terminal animation depends on whether something new was collected.
		if (haveNewCollect)
		{
			roomCtrl.roomSpaceTerminalCtrl.SpaceTerminalDown(callback);
		}
		else
		{
			roomCtrl.roomSpaceTerminalCtrl.SpaceTerminalBack(callback);
		}
	}
	
	public void EffectRoomToSpaceOut(Action callback)
	{
		UIRootController.Instance.FadeToBlack(false, 0.3f, callback, true);
	}

#endregion

#region Star

	/// <summary>
	/// Check firstTime Star Scan, Analytic Event
	/// </summary>
	/// <param name="starBase"></param>
	/// <param name="callback"></param>
	private void CheckStarReport(StarBase starBase, System.Action<bool> callback)
	{
		// Shows the report for a scanned star and tells the callback whether a new find was made.
		// Only the Exoplanet and Unknown branch, for a star with no CollectionInfo, reports true,
		// after its space report closes; every other branch reports false. The default name is the
		// localized system star name, a hyphen, and findStarCount plus DEFAULT_EARTHLIKE_CNT.
		string localizeName = string.Format("{0}-{1}", ConstValue.SYSTEM_STAR_NAME.ToLocalText(), (SaveInfoManager.Instance.playerInfo.findStarCount + ConstValue.DEFAULT_EARTHLIKE_CNT));
		string localizeSystemName = localizeName;

		switch (starBase.starGoogleData.starType)
		{
			case EnumStarType.Exoplanet:
			case EnumStarType.Unknown:
				CollectionInfo collectionInfo = SaveInfoManager.Instance.GetCollectionInfo(starBase.starGoogleData.starId);

				if (collectionInfo != null)
				{
					//POST
					UIRootController.Instance.ShowStarReportForRoom(starBase.starGoogleData, collectionInfo.planetName, collectionInfo.systemName, false, (rePlanetName, reSystemName) =>
					{
						callback?.Invoke(false);
					});
				}
				else
				{
					AnalyticManager.Instance.SendGameMissionFound();

					PELTARO.SingletonMonoBehaviourClass<PELTARO.AnalyticsManager>.instance.LogEventWithData("StoryEvent", "PlanetFoundEvent", starBase.starGoogleData.missionData.missionTitle);

					//SCAN
					UIRootController.Instance.ShowStarReportForSpace(starBase.starGoogleData, localizeName, localizeSystemName, true, (rePlanetName, reSystemName) =>
					{
						// Earth is never added as a collection, but the callback still reports
						// true, so ScanStar can recognise it and start the ending.
						if (!starBase.starGoogleData.starId.Equals(ConstValue.EARTH_STARID) && !SaveInfoManager.Instance.CheckOwnStarInfo(starBase))
						{
							// The collection is stored under the names the report callback
							// returns, not the generated defaults passed in.
							SaveInfoManager.Instance.AddCollectionInfo(starBase.starGoogleData, rePlanetName, reSystemName);
							SocialController.Instance.ReportScore(EnumGameCenterLeaderBoardId.Leaderboard_Collection, SaveInfoManager.Instance.playerInfo.totalCollectionCount);
							SocialController.Instance.ReportScore(EnumGameCenterLeaderBoardId.Leaderboard_TotalScan, SaveInfoManager.Instance.playerInfo.findStarCount);
							SocialController.Instance.ReportSubMissionComplete(starBase.starGoogleData.missionData);

							// subMissionDone
							UpdateScanedStar(starBase, rePlanetName);

							SocialController.Instance.CheckAchievementStarScan();
							starBase.ResetStarName();
						}
						callback?.Invoke(true);
					});
				}
				// This return skips the trailing false callback, which the dead-star and default
				// branches reach through break.
				return;

			case EnumStarType.FoundSolar:
			case EnumStarType.FoundLisa:
				StarGoogleData nowStarGoogleData = starBase.starGoogleData;

				//Analytic
				AnalyticManager.Instance.SendScanSolar(nowStarGoogleData.starId);

				//直接POST 
				UIRootController.Instance.ShowStarReportForRoom(starBase.starGoogleData, nowStarGoogleData.starName.ToLocalText(),
					nowStarGoogleData.systemName.ToLocalText(), false, (rePlanetName, reSystemNam) =>
					{
						UpdateScanedStar(starBase, rePlanetName);
						callback?.Invoke(false);
					});
				return;
			
			case EnumStarType.Dead:
			case EnumStarType.DeadWithPlanet:
				if (!SaveInfoManager.Instance.CheckOwnStarInfo(starBase))
				{
					//Analytic
					AnalyticManager.Instance.SendScanDead();

					UpdateScanedStar(starBase, starBase.starGoogleData.starName);

					// Dead stars are recorded under the generated system name.
					SaveInfoManager.Instance.AddDeadInfo(starBase, localizeSystemName);
					SocialController.Instance.ReportScore(EnumGameCenterLeaderBoardId.Leaderboard_TotalScan, SaveInfoManager.Instance.playerInfo.findStarCount);
					SocialController.Instance.CheckAchievementStarScan();
					starBase.ResetStarName();
				}
				break;

			default:
				Debug.LogWarning("CheckStarReport Check a no switch StarType:" + starBase.starGoogleData.starId);
				UpdateScanedStar(starBase, starBase.starGoogleData.starName);
				break;
		}

		callback?.Invoke(false);
	}

	private void UpdateScanedStar(StarBase starBase, string starName)
	{
		// The sub type returned by CheckScan drives an achievement check, except for WildHeroine;
		// the last coordinate info, when present, drives another.
		SubStarType getSubStarType = SaveInfoManager.Instance.CheckScan(starBase, starName);

		if (SubStarType.WildHeroine != getSubStarType)
			SocialController.Instance.CheckAchievementStarScan(getSubStarType);

		if (spaceCtrl.lastCoordinateInfo != null)
			SocialController.Instance.CheckAchievementStarScan(spaceCtrl.lastCoordinateInfo);
	}

	/// <summary>
	/// Entry point for a scan. The tutorial hook takes priority. Otherwise an owned star only shows
	/// its report, and a new one plays the scan animation and then the report. A new collection
	/// ends in the room: Earth through BackRoom(true), and any other star after the
	/// completed-missions screen through BackRoom(false). A scan with nothing new keeps the player
	/// in space and may show the mission hint.
	/// </summary>
	public void ScanStar(StarBase starBase)
	{
		if (null == starBase || null == starBase.starBaseData)
		{
			Debug.LogError("ScanStar starBase null");
			return;
		}

		// Camera movement is taken away before every scan path, and each path gives it back.
		spaceCtrl.canMoveCamera = false;
		if (tutorialScanBtn != null)
		{
			tutorialScanBtn(starBase);
		}
		else
		{
			bool ownInfo = SaveInfoManager.Instance.CheckOwnStarInfo(starBase);

			if (!ownInfo)
			{
				// Drift and standby stop and the camera resets for the scan animation; they resume
				// once the report closes.
				CameraGroupController.Instance.EnableDrift(false);
				CameraGroupController.Instance.EnableCameraStandbyForSpace(false);
				CameraGroupController.Instance.ResetCameraPos(true);

				HintV2Manager.Instance.ResetLock(false);

				UIRootController.Instance.spaceHUDCtrl.IsInteractable = false;

				UIRootController.Instance.PlayStarScanAnimation(starBase, starBase.starGoogleData, () =>
				{
					CheckStarReport(starBase, haveNewColle =>
					{
						CameraGroupController.Instance.EnableDrift(true);
						CameraGroupController.Instance.EnableCameraStandbyForSpace(true);
						
						HintV2Manager.Instance.ResetLock(true);

						starBase.ResetOwn();
						
						if (haveNewColle)
						{
							AnalyticManager.Instance.SendGameMissionEnd();
							AnalyticManager.Instance.SendFoundStar(starBase.starGoogleData.starId);
							SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.HINT_FIRSTSTAR);

							// Example: a third collection clears the mission, dial and section
							// hints but keeps TUTORIAL_SPACEMOVE, which is removed at four.
							if (SaveInfoManager.Instance.playerInfo.totalCollectionCount >= 2)
							{
								//<HintV2>
								SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.HINT_MISSION);
								SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.HINT_NAI_DIAL);
								SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.HINT_SECTION);
							}

							if (SaveInfoManager.Instance.playerInfo.totalCollectionCount >= 4)
							{								
								SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.TUTORIAL_SPACEMOVE);
							}

							SaveInfoManager.Instance.RemoveProgress(EnumGameProgress.HINT_TARGET_SECTION);

							UIRootController.Instance.ShowTouchBlock(true);
							// Scanning Earth skips the mission check and goes straight to the
							// ending transition.
							if (starBase.starGoogleData.starId.Equals(ConstValue.EARTH_STARID))
							{
								Debug.Log("Ending");
								UIRootController.Instance.EndAllLock();
								
								UIRootController.Instance.ShowTouchBlock(false);
								spaceCtrl.canMoveCamera = true;
								BackRoom(true);
							}
							else
							{
								//Check Task
								CheckMission(true, () =>
								{
									UIRootController.Instance.EndAllLock();
									UIRootController.Instance.ForceCloseMissionDialog();
								
									UIRootController.Instance.ShowTouchBlock(false);
									spaceCtrl.canMoveCamera = true;
									BackRoom(false);
								}, starBase.starBaseData.starId);
							}
						}
						else
						{
							// No new collection: the detector, camera movement and locking come
							// back, and the miss counter goes up.
							spaceCtrl.ResetDetectorEnable();
							spaceCtrl.canMoveCamera = true;
							isLockEnable = true;

							errorStarCnt++;
							if (SaveInfoManager.Instance.CheckProgress(EnumGameProgress.HINT_MISSION))
							{
								if (errorStarCnt >= 1)
								{
									AnalyticManager.Instance.SendHintMission(SaveInfoManager.Instance.playerInfo.lastStoryId);
									UIRootController.Instance.spaceHUDCtrl.ShowMissionTutorial(true);

									float displayTime = 5.0f;
									// The hint hides itself through Invoke by method name, so the
									// string has to match DisableMissionTutorialInstructor.
									// Cancelling first makes a repeated hint restart the 5-second
									// period.
									base.CancelInvoke("DisableMissionTutorialInstructor");
									base.Invoke("DisableMissionTutorialInstructor", displayTime);

									errorStarCnt = 0;

									// The space dialogue is shown for the same 5 seconds.
									UIRootController.Instance.ShowSpaceDiaglogueRealTime(GoogleDataLinker.Instance.storyReportDataView.GetDatas("HintMission_1"), displayTime);
								}
							}
						}

						// Set back on both outcomes as soon as the branches above have been
						// started.
						UIRootController.Instance.spaceHUDCtrl.IsInteractable = true;
					});
				});
			}
			else
			{
				// Already owned: the report opens without the scan animation, and camera movement
				// returns when it closes.
				CheckStarReport(starBase, haveNewColle =>
				{
					spaceCtrl.canMoveCamera = true;
				});
			}
		}
	}
#endregion

#region GameEffect

	/// <summary>
	/// Clears the filter flag and the camera filter; BackRoom calls this on every return.
	/// </summary>
	public void ForceDisableFilter()
	{
		enableFilter = false;
		CameraGroupController.Instance.DisableFilter();
	}

	private void DisableMissionTutorialInstructor()
	{
		UIRootController.Instance.spaceHUDCtrl.ShowMissionTutorial(false);
	}

	/// <summary>
	/// Only starts the shake and the hot HUD; nothing here stops them.
	/// </summary>
	private void ResetFinalMissionState()
	{
		if (SaveInfoManager.Instance.CheckProgress(EnumGameProgress.FINAL_MISSION))
		{
			CameraGroupController.Instance.mainCamShaker.StartCameraShake(true);
			UIRootController.Instance.spaceHUDCtrl.EnableHUDHotEffect();
		}
	}
#endregion

#region LockStarButton
	/// <summary>
	/// Clears the target and the lock UI and turns locking off. Callers that want locking
	/// afterwards must set isLockEnable again, as RepositionBtnClick does.
	/// </summary>
	public void ResetLock()
	{
		LockTarget = null;
		UIRootController.Instance.EndAllLock();
		isLockEnable = false;
	}

	/// <summary>
	/// Refused while locking is off. Otherwise the previous target is unlocked through its own lock
	/// controller, the new one gets a full cooldown, and the scan button stays hidden until
	/// CheckLockCoolDown enables it. Returns whether the lock was accepted.
	/// </summary>
	public bool SetNewLockTarget(StarBase newLock)
	{
		if (!isLockEnable)
			return false;

        if (HasLockTarget)
        {
            LockTarget.starLockCtrl.UnLock();
        }

		LockTarget = newLock;
		// Every new target starts with the full lockTime, so switching targets restarts the wait.
		lockCooldown = GameDataController.Instance.lockTime;

		UIRootController.Instance.SetHUDScanBtn(false, false);
		return true;
	}

	public void CheckUnLockTarget(StarBase starBase)
	{
		// Only the current target is cleared; any other star is ignored.
		if (LockTarget == starBase)
		{
			LockTarget = null;
			UIRootController.Instance.SetHUDScanBtn(false, false);
		}
	}

	/// <summary>
	/// Counts the cooldown down by Time.fixedDeltaTime per call, for the current target only, so it
	/// matches real seconds when called once per fixed step. Example: lockTime 1 with a fixed step
	/// of 0.02 needs about 51 calls before the value drops below zero. From then on, each call
	/// enables the button and returns true.
	/// </summary>
	public bool CheckLockCoolDown(StarBase starBase)
	{
		if (LockTarget == starBase)
		{
			lockCooldown -= Time.fixedDeltaTime;
			if (lockCooldown < 0f)
			{
				// The second argument passes whether this star has been scanned before.
				UIRootController.Instance.SetHUDScanBtn(true, starBase.CheckScanned());
				return true;
			}
			else
			{
				UIRootController.Instance.SetHUDScanBtn(false, false);
			}
		}
		return false;
	}

	/// <summary>
	/// Button entry point: scans the current lock target, and does nothing when there is none.
	/// </summary>
	public void ScanStar()
	{
		if (!HasLockTarget)
			return;
		ScanStar(LockTarget);
	}

	/// <summary>
	/// Moves the space back to its start, clears the lock, re-enables locking straight away, and
	/// resets the space.
	/// </summary>
	public void RepositionBtnClick()
	{
		spaceCtrl.ResetPosition();
		ResetLock();
		isLockEnable = true;
		spaceCtrl.ResetSpace();
	}
#endregion

#region Hint
	private void PlayGameTutorial(EnumGameProgress progress, Action callback)
	{
		// EndGameTutorial runs before the callback, so the callback sees the tutorial already
		// closed.
		UIRootController.Instance.spaceHUDCtrl.StartGameTutorial(progress, () =>
		{
			UIRootController.Instance.spaceHUDCtrl.EndGameTutorial(progress);

			if (callback != null)
			{
				callback();
			}
		});
	}
#endregion

#region IAP

	/// <summary>
	/// 再次確認ProductPool的時候使用
	/// </summary>
	public void UpdateIAPProduct(EnumProduct product, bool isEquip) 
	{
		// Guarded because the Room scene may not be loaded yet when products are rechecked.
		if (null != roomCtrl)
		{
			roomCtrl.UpdateProduct(product, isEquip);
		}
	}

	public void ResetAllIAPProduct()
	{
		if (null != roomCtrl)
		{
			roomCtrl.ResetIAPProduct();
		}
	}
#endregion

#region Common
	
	/// <summary>
	/// 開場Intro or 回家剩下時間線 or 有商品展示時候不能做移動交互動作, 如果這時候可以, 時間線會掛掉
	/// </summary>
	/// <param name="isActive"></param>
	public void SetRoomInteractionActive(bool isActive)
	{
		// The three switches change together, and the joystick mouse is locked whenever room
		// interaction is off. roomCtrl must already be set.
		roomCtrl.CanMoveCamera = isActive;
		PlatformControllerManager.Instance.IsJoyStickMouseLocked = !isActive;
		CameraGroupController.Instance.EnableRaycaster(isActive);
	}
	
#endregion

}
