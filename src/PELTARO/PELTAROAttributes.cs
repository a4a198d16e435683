using System;

namespace PELTARO
{
	/// <summary>
	/// Native settings of the framework on Android: application class, main activity, tag.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class PELTAROFrameworkNativeConfigAndroidAttribute : Attribute
	{
		public readonly string ApplicationClass;
		public readonly string MainActivity;
		public readonly string Tag;

		public PELTAROFrameworkNativeConfigAndroidAttribute(string applicationClass, string mainActivity, string tag)
		{
			ApplicationClass = applicationClass;
			MainActivity = mainActivity;
			Tag = tag;
		}
	}

	/// <summary>
	/// The Android entry class of the native SDK an info stands for.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class PELTAROAndroidSDKAttribute : Attribute
	{
		public readonly string EntryClass;
		public readonly bool Flag;

		public PELTAROAndroidSDKAttribute(string entryClass, bool flag = false)
		{
			EntryClass = entryClass;
			Flag = flag;
		}
	}

	/// <summary>
	/// A field passed to the native Android SDK.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class PELTAROAndroidSDKDataAttribute : Attribute
	{
	}

	/// <summary>
	/// The iOS app controller of the native SDK an info stands for.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class CISiOSSDKAttribute : Attribute
	{
		public readonly string AppControllerName;

		public CISiOSSDKAttribute(string appControllerName)
		{
			AppControllerName = appControllerName;
		}
	}

	/// <summary>
	/// A field passed to the native iOS SDK.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class CISiOSSDKDataAttribute : Attribute
	{
	}

	/// <summary>
	/// A method the native side calls by name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class PELTARONativeCallbackAttribute : Attribute
	{
	}

	/// <summary>
	/// A property that is one of the manager's global settings (its config).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class BaseManagerGlobalConfigAttribute : Attribute
	{
	}

	/// <summary>
	/// One release of a module: version, date (yyyymmdd), summary and notes.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class VersionAttribute : Attribute
	{
		public readonly string Version;
		public readonly int Date;
		public readonly string Summary;
		public readonly string[] Notes;

		public VersionAttribute(string version, int date, string summary, string[] notes = null)
		{
			Version = version;
			Date = date;
			Summary = summary;
			Notes = notes;
		}
	}
}
