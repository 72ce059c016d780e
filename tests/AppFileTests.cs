using System.IO;
using CydaNix.Util;
using UnityEngine;
using Xunit;

public class AppFileTests
{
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
			Host host = TestWorld.Open();
			Assert.Equal(!premium, Host.Find("PremiumLink").activeSelf);

			GameObject inverted = new GameObject("Inverted");
			inverted.AddComponent<PremiumLinkController>().InvertLogic = true;
			VersionOffset offset = new GameObject("Offset").AddComponent<VersionOffset>();
			offset.PremiumOffset = Vector3.right;
			offset.FreeOffset = Vector3.up;
			host.Frame();
			Assert.Equal(premium, inverted.activeSelf);
			Assert.Equal(premium ? Vector3.right : Vector3.up, offset.transform.localPosition);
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
