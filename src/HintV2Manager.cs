/// <summary>The hint in progress: the star it points at.</summary>
public class HintV2Info
{
	public bool isProcess;
	public string nowStarId = string.Empty;
}

/// <summary>The space hints: which star is hinted, and whether the hint's direction and lock marks show.</summary>
public class HintV2Manager : TSRootBehaviour<HintV2Manager>
{
	public HintV2Info hintV2Info = new HintV2Info();
	public bool isShowDirect;
	public bool isShowLock;

	/// <summary>The hint ends when its star's mission is done.</summary>
	public void CompleteHintV2(string starId)
	{
		if (hintV2Info.isProcess && hintV2Info.nowStarId == starId)
			hintV2Info.isProcess = false;
	}

	public void ResetTargetStarBaseData() { hintV2Info = new HintV2Info(); }
	public void ResetDirect(bool show) { isShowDirect = show; }
	public void ResetLock(bool show) { isShowLock = show; }
}
