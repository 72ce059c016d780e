/*
 * On Android, asks a Java licensing helper to check the app's license at startup and keeps the
 * outcome as text. Awake stops early off Android; otherwise it fetches Unity's current activity,
 * builds the helper with it and the key, and starts the check with a callback proxy. The Java side
 * calls allow, dontAllow or applicationError, and each one passes a message to processResponse,
 * which stores it in m_Result. On denial the callback also shows the paywall from the pending
 * intent and finishes the activity.
 */
using UnityEngine;

namespace GoogleLicensing
{
public class v2LicenseCheck : MonoBehaviour
{
	private AndroidJavaObject m_Activity;

	private AndroidJavaObject m_LicensingHelper;

	private bool m_RunningOnAndroid;

	private string m_Result;

	private string m_PublicKey_Base64 = "YOUR_BASE64_PUBLIC_KEY";


	/// <summary>
	/// Java calls reach these methods by name, so allow, dontAllow and applicationError must match
	/// the Java callback interface.
	/// </summary>
	private class LicensingServiceCallback : AndroidJavaProxy
	{
		private v2LicenseCheck m_CheckLicense;

		public LicensingServiceCallback(v2LicenseCheck checkLicense)
			: base("com.google.licensingservicehelper.LicensingServiceCallback")
		{
			m_CheckLicense = checkLicense;
		}

		public void allow(string payloadJson)
		{
			Debug.Log("allow access");
			m_CheckLicense.processResponse("Allow access\n" + "Payload: " + payloadJson);
		}

		public void dontAllow(AndroidJavaObject pendingIntent)
		{
			Debug.Log("deny access");
			m_CheckLicense.processResponse("Deny access");

			m_CheckLicense.m_LicensingHelper.Call("showPaywall", pendingIntent);
			m_CheckLicense.m_Activity.Call("finish");
		}

		public void applicationError(string errorMessage)
		{
			Debug.Log("application error");
			m_CheckLicense.processResponse("Application error: " + errorMessage);
		}
	}

	void Awake()
	{
		// Whether the code runs on Android is decided by the raw class handle for android.os.Build
		// being nonzero.
		m_RunningOnAndroid = new AndroidJavaClass("android.os.Build").GetRawClass() != System.IntPtr.Zero;

		// if we are not running on Android device, no need to go further
		if (!m_RunningOnAndroid)
		{
			return;
		}
		// get the current activity
		m_Activity = (new AndroidJavaClass("com.unity3d.player.UnityPlayer")).GetStatic<AndroidJavaObject>("currentActivity");

		//instantiate the LicensingHelper
		m_LicensingHelper = new AndroidJavaObject("com.google.licensingservicehelper.LicensingServiceHelper",
		                                          m_Activity,
		                                          m_PublicKey_Base64);
		Debug.Log("checking license");       
		// check license
		m_LicensingHelper.Call("checkLicense", new LicensingServiceCallback(this));


	}

	void processResponse(string result)
	{
		m_Result = result;
	}
	}
}
