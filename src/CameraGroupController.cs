/*
 * Keeps the cameras' state as plain fields rather than moving a camera. Each method sets one or
 * two values that other code can read back: the position, the orthographic size, the space standby
 * and the effect flags. MainCamShaker reduces a shake to a single flag that starting sets and
 * pausing clears.
 */
using UnityEngine;

/// <summary>The main camera's shake.</summary>
public class MainCamShaker
{
	public bool isShaking;

	public bool CheckCameraShake() { return isShaking; }
	public void PauseCameraShake() { isShaking = false; }
	public void StartCameraShake(bool restart) { isShaking = true; }
}

/// <summary>The game's cameras: where the main camera is, and its effects.</summary>
public class CameraGroupController : TSRootBehaviour<CameraGroupController>
{
	public MainCamShaker mainCamShaker = new MainCamShaker();
	public Vector3 cameraPos;
	/// <summary>
	/// Starts at 5. EffectSpaceEnter raises it to 8, and SetCameraOrthographicSizeForHome sets it
	/// back to 5 and also turns enableCamSizeChange off.
	/// </summary>
	public float orthographicSize = 5f;
	public bool enableCamSizeChange;
	public bool isDrift, isStandbyForSpace, isMotionBlur, isBlurOptimized, isGlitch, isRaycaster, isFilter;

	public void OnMainCameraMove_Room(Vector3 pos) { cameraPos = pos; }
	/// <summary>
	/// Standby is on only after a touch in the Ended phase. Any other phase, such as Moved or
	/// Began, turns it off.
	/// </summary>
	public void OnSpaceCameraMove(TouchPhase phase, Vector3 pos) { isStandbyForSpace = phase == TouchPhase.Ended; }
	public void ResetCameraPos(bool isScan) { cameraPos = Vector3.zero; }
	public void SetCameraOrthographicSizeForHome() { orthographicSize = 5f; enableCamSizeChange = false; }
	public void EffectSpaceEnter() { orthographicSize = 8f; }
	public void EnableDrift(bool enable) { isDrift = enable; }
	public void EnableCameraStandbyForSpace(bool enable) { isStandbyForSpace = enable; }
	public void EnableMainCamMotoinBlur(bool enable) { isMotionBlur = enable; }
	public void EnableMainCamBlurOptimized(bool enable) { isBlurOptimized = enable; }
	public void EnableMainCamGlitch(bool enable) { isGlitch = enable; }
	public void EnableRaycaster(bool enable) { isRaycaster = enable; }
	public void DisableFilter() { isFilter = false; }
}
