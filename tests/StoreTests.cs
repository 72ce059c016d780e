using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Evdarel.Billing;
using Prime31;
using Xunit;
using State = Evdarel.Billing.IAPUnlockStateUpdateEventArgs.AppUnlockState;

/// <summary>In-app purchase, licence check and expansion download.</summary>
public class StoreTests
{
	const string Sku = "my.purchase.id";

	static List<State> Listen(IAPBillingManager iap)
	{
		var states = new List<State>();
		iap.IAPUnlockStateUpdateEvent += (s, e) => states.Add(e.State);
		return states;
	}

	[Fact]
	public void AnEarlyTapIsUnsupportedAPurchaseFailsAndARecordedOneUnlocksForGood()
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

		// Started: billing is supported, nothing is bought; a purchase fails and a restore finds none.
		EngineLoop.Step(0.1f);
		Assert.True(iap.HasBillingSupported);
		states.Clear();
		iap.TriggerIAP();
		iap.TriggerRestore();
		Assert.Equal(new[] { State.UNKNOWN, State.LOCKED }, states);
		Assert.True(TestWorld.Logged("IAP:Failure"));
		Assert.False(iap.IsAppUnlocked);
		try
		{
			GoogleIAB.TestRecordPurchase(Sku);
			iap.TriggerRestore();
			Assert.Equal(State.UNLOCKED, states[states.Count - 1]);
			Assert.True(iap.IsAppUnlocked);
			Assert.True(UnlockManager.Instance.IsSuperWeaponUnlocked(SuperWeaponTypes.SATELLITE));

			// A restore with the purchase gone reports LOCKED; unlocked stays.
			GoogleIAB.TestClearPurchases();
			iap.TriggerRestore();
			Assert.Equal(State.LOCKED, states[states.Count - 1]);
			Assert.True(iap.IsAppUnlocked);
		}
		finally
		{
			GoogleIAB.TestClearPurchases();
		}
	}

	/// <summary>
	/// The Android start: the loader scene first, with the expansion file missing, there, or there
	/// but held by another process; the game's scene on its LoadLevel, whose licence check is refused.
	/// </summary>
	[Theory]
	[InlineData("download")]
	[InlineData("present")]
	[InlineData("locked")]
	public void TheAndroidStartFetchesTheExpansionThenTheLicenceIsRefusedAndTheGameQuits(string path)
	{
		Host host = TestWorld.Open();
		EngineLoop.ResetWorld();
		RuntimePlatform was = Application.platform;
		FileStream locked = null;
		try
		{
			Application.SetPlatform(RuntimePlatform.Android);
			if (path != "download")
				GooglePlayDownloader.FetchOBB();
			if (path == "locked")
				locked = new FileStream(GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath()), FileMode.Open, FileAccess.ReadWrite, FileShare.None);
			Scene.BuildLoader();
			host.Frame();
			Assert.Equal(path == "download", GUI.Drawn.Contains("Start Download"));
			host.Execute("press Start Download");
			host.Wait(1f);

			bool loaded = path != "locked";
			Assert.NotNull(GooglePlayDownloader.GetMainOBBPath(GooglePlayDownloader.GetExpansionFilePath()));
			Assert.Equal(loaded, GameObject.Find("Loader") == null && GameObject.Find("Shell") != null);
			Assert.Equal(loaded, TestWorld.Logged("deny access"));
			Assert.Equal(loaded, TestWorld.Logged("paywall shown"));
			Assert.Equal(loaded, Application.quitRequested);
			Assert.Equal(!loaded, GUI.Drawn.Any(l => l.StartsWith("Couldn't open file")));
			Assert.False(TestWorld.Logged("allow access"));
		}
		finally
		{
			locked?.Dispose();
			Application.SetPlatform(was);
		}
	}
}
