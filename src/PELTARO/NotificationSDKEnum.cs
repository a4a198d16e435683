namespace PELTARO
{
	/// <summary>
	/// One member per NotificationSDKInfo class, named as the class.
	/// </summary>
	public enum NotificationSDKEnum
	{
		DummyNotificationSDKInfo,
		UMengNotificationSDKInfo,
	}
}
