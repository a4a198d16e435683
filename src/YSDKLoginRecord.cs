/// <summary>
/// The store SDK's login record, as its GetLoginRecord answers it.
/// </summary>
public class YSDKLoginRecord
{
	public int ret;
	public string open_id;
	/// <summary>
	/// 1 QQ, 2 WeChat, 7 guest.
	/// </summary>
	public int platform;
	public string token_qq_access;
	public string token_wx_access;

	public string GetPlatformString()
	{
		switch (platform)
		{
		case 1:
			return "qq";
		case 2:
			return "wechat";
		case 7:
			return "guest";
		default:
			return string.Empty;
		}
	}
}
