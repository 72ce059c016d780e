/*
 * Checks that the edition, version and language resource files read back as written and drive what
 * the opened scene shows. Each test first keeps the files' original text and writes it back in a
 * finally block, so a failing assertion still leaves the resource files as they were for later
 * tests.
 */
using System.IO;
using CydaNix.Util;
using UnityEngine;
using Xunit;

public class AppFileTests
{
	/// <summary>
	/// Maps a resource name to its text file, e.g. "apptype" gives
	/// Application.dataPath/Resources/apptype.txt.
	/// </summary>
	static string File_(string name)
	{
		return Path.Combine(Application.dataPath, "Resources", name + ".txt");
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheAppTypeFileShowsOrHidesThePremiumObjects(bool premium)
	{
		string kept = File.ReadAllText(File_("apptype"));
		try
		{
			AppType.WriteTypeFile(new AppTypeObject { IsPremium = premium });
			Assert.Equal(premium, AppType.ReadTypeFile().IsPremium);
			// The world is opened only after the file is written, so the scene starts from the
			// edition under test.
			Host host = TestWorld.Open();
			// The stock PremiumLink object is active only in the non-premium edition.
			Assert.Equal(!premium, Host.Find("PremiumLink").activeSelf);

			GameObject inverted = new GameObject("Inverted");
			// With InvertLogic set, the controller's object is expected to show in the premium
			// edition instead, as checked after one frame.
			inverted.AddComponent<PremiumLinkController>().InvertLogic = true;
			host.Frame();
			Assert.Equal(premium, inverted.activeSelf);
			// The version label's place in the screen's corner (y -1) depends on the edition.
			Assert.Equal(premium ? -0.9f : -0.7f, Host.Find("VersionNumber").transform.localPosition.y, 3);
			Assert.False(UnlockManager.Instance.IsSuperWeaponUnlocked(SuperWeaponTypes.SATELLITE)); // only the purchase unlocks
		}
		finally
		{
			File.WriteAllText(File_("apptype"), kept);
		}
	}

	[Fact]
	public void TheVersionAndLanguageFilesAreReadAsWritten()
	{
		string version = File.ReadAllText(File_("version")), chinese = File.ReadAllText(File_("chineseonly"));
		try
		{
			AppVersion.WriteVersionFile(new VersionObject { Version = "2.5", BuildNumber = 7, PatchNumber = 3 });
			TestWorld.Open();
			// The label is "v" + Version + " (" + BuildNumber + "." + PatchNumber + ")", so 2.5, 7
			// and 3 give "v2.5 (7.3)".
			Assert.Equal("v2.5 (7.3)", Host.Find("VersionNumber").GetComponent<tk2dTextMesh>().text);

			AppLanguage.WriteLangFile(new LanguageObject { ChineseOnly = true });
			Assert.True(AppLanguage.ReadLangFile().ChineseOnly);
			AppLanguage.WriteLangFile(new LanguageObject { ChineseOnly = false });
			Assert.False(AppLanguage.ReadLangFile().ChineseOnly);
		}
		finally
		{
			File.WriteAllText(File_("version"), version);
			File.WriteAllText(File_("chineseonly"), chinese);
		}
	}
}
