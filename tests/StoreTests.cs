using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Evdarel.Billing;
using Prime31;
using Xunit;
using State = Evdarel.Billing.IAPUnlockStateUpdateEventArgs.AppUnlockState;

/// <summary>In-app purchase, licence check and expansion download (jobs 15, 16 and 17).</summary>
public class StoreTests
{
	const string Sku = "my.purchase.id";

	static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	static List<State> Listen(IAPBillingManager iap)
	{
		var states = new List<State>();
		iap.IAPUnlockStateUpdateEvent += (s, e) => states.Add(e.State);
		return states;
	}

	[Fact]
	public void TheStoreAnswersUnpaidAndAPurchaseFails()
	{
		TestWorld.Open();
		IAPBillingManager iap = IAPBillingManager.Instance;
		Assert.True(iap.HasBillingSupported);
		Assert.False(iap.IsAppUnlocked);
		Assert.Equal("for $0.99", iap.GetFormattedPrice());
		Assert.True(TestWorld.Logged("IAP:Supported"));
		List<State> states = Listen(iap);

		iap.TriggerIAP();
		iap.TriggerRestore();
		Assert.Equal(new[] { State.UNKNOWN, State.LOCKED }, states);
		Assert.True(TestWorld.Logged("IAP:Failure"));
		Assert.False(iap.IsAppUnlocked);
	}

	[Fact]
	public void AnEarlyTapIsUnsupportedAndARecordedPurchaseUnlocksForGood()
	{
		TestWorld.Open();
		GameObject.Find("IAP").SetActive(false);
		GameObject go = new GameObject("OwnIAP");
		go.SetActive(false);
		IAPBillingManager iap = go.AddComponent<IAPBillingManager>();
		iap.IAPEnabled = true;
		go.SetActive(true);
		List<State> states = Listen(iap);
		iap.TriggerIAP();
		Assert.Equal(new[] { State.BILLING_UNSUPPORTED }, states);

		try
		{
			GoogleIAB.TestRecordPurchase(Sku);
			EngineLoop.Step(0.1f);
			Assert.True(iap.HasBillingSupported);
			Assert.Equal(State.UNLOCKED, states[states.Count - 1]);
			Assert.True(iap.IsAppUnlocked);
			Assert.True(UnlockManager.Instance.IsSuperWeaponUnlocked(SuperWeaponTypes.SATELLITE));

			// Buying again fails as already owned; a restore with the purchase gone reports LOCKED; unlocked stays.
			iap.TriggerIAP();
			GoogleIAB.TestClearPurchases();
			iap.TriggerRestore();
			Assert.Equal(new[] { State.UNKNOWN, State.LOCKED }, states.GetRange(states.Count - 2, 2));
			Assert.True(iap.IsAppUnlocked);
		}
		finally
		{
			GoogleIAB.TestClearPurchases();
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TheLicenceCheckRefusesOnAndroidAndIsSkippedElsewhere(bool android)
	{
		TestWorld.Open();
		RuntimePlatform was = Application.platform;
		try
		{
			if (android)
				Application.SetPlatform(RuntimePlatform.Android);
			var check = new GameObject("Licence").AddComponent<GoogleLicensing.v2LicenseCheck>();
			Assert.Equal(android ? "Deny access" : null, Field<string>(check, "m_Result"));
			Assert.Equal(android, TestWorld.Logged("checking license"));
			Assert.Equal(android, TestWorld.Logged("paywall shown"));
			Assert.Equal(android, Application.quitRequested);
			Assert.False(TestWorld.Logged("allow access"));
		}
		finally
		{
			Application.SetPlatform(was);
		}
	}

	[Theory]
	[InlineData("editor")]
	[InlineData("download")]
	[InlineData("locked")]
	public void TheExpansionIsFetchedAndLoaded(string path)
	{
		Host host = TestWorld.Open();
		RuntimePlatform was = Application.platform;
		FileStream locked = null;
		try
		{
			if (path != "editor")
				Application.SetPlatform(RuntimePlatform.Android);
			string folder = GooglePlayDownloader.GetExpansionFilePath();
			if (path == "locked")
			{
				// Already there, but another process holds it: the load fails.
				GooglePlayDownloader.FetchOBB();
				locked = new FileStream(GooglePlayDownloader.GetMainOBBPath(folder), FileMode.Open, FileAccess.ReadWrite, FileShare.None);
			}
			var obb = new GameObject("OBB").AddComponent<Loader.FetchOBB>();
			host.Frame();
			Assert.Equal(path == "download", Field<bool>(obb, "showDL"));
			GUI.HostPressed = "Start Download";
			host.Wait(1f);

			Assert.Equal(path != "editor", GooglePlayDownloader.GetMainOBBPath(folder) != null);
			Assert.Equal(path == "download" ? "scene_0" : null, Application.loadedLevelName);
			Assert.Equal(path == "locked", Field<bool>(obb, "showError"));
			if (path == "locked")
				Assert.StartsWith("Couldn't open file", Field<string>(obb, "errorMessage"));
		}
		finally
		{
			locked?.Dispose();
			Application.SetPlatform(was);
		}
	}
}
