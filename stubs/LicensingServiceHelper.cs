// Stand-in for what the licence check talks to on an Android device, there while the platform is
// Android (Application.SetPlatform): android.os.Build, Unity's player activity
// (UnityPlayer.currentActivity, finish) and Google's licensing service helper
// (com.google.licensingservicehelper), whose licence server always refuses: checkLicense answers the
// callback's dontAllow with the paywall's pending intent. Nothing here answers allow.
using System.Runtime.CompilerServices;
using UnityEngine;

static class LicensingServiceHelper
{
	// Run when the stand-ins are loaded, so the classes are there whenever the platform is Android.
#pragma warning disable CA2255
	[ModuleInitializer]
#pragma warning restore CA2255
	internal static void Install()
	{
		AndroidJavaObject.AndroidClasses["android.os.Build"] = (self, member, args) => Missing("android.os.Build", member);
		AndroidJavaObject.AndroidClasses["com.unity3d.player.UnityPlayer"] = (self, member, args) =>
			member == "currentActivity" ? new AndroidJavaObject("android.app.Activity") : Missing("UnityPlayer", member);
		AndroidJavaObject.AndroidClasses["android.app.Activity"] = (self, member, args) =>
		{
			if (member == "finish")
			{
				// The player's only activity ends: the application quits.
				Debug.Log("Activity.finish");
				Application.Quit();
			}
			else if (member != "<init>")
				Missing("android.app.Activity", member);
			return null;
		};
		AndroidJavaObject.AndroidClasses["android.app.PendingIntent"] = (self, member, args) => member == "<init>" ? null : Missing("android.app.PendingIntent", member);
		AndroidJavaObject.AndroidClasses["com.google.licensingservicehelper.LicensingServiceHelper"] = (self, member, args) =>
		{
			switch (member)
			{
				case "<init>":
					return null;
				case "checkLicense":
					// The licence server refuses: no licence for this user.
					((AndroidJavaProxy)args[0]).Invoke("dontAllow", new object[] { new AndroidJavaObject("android.app.PendingIntent") });
					return null;
				case "showPaywall":
					Debug.Log("LicensingServiceHelper: paywall shown");
					return null;
				default:
					return Missing("LicensingServiceHelper", member);
			}
		};
	}

	static object Missing(string className, string member)
	{
		throw new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + member);
	}
}
