using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Localization;
using UnityEngine;
using Xunit;

public class LanguageTests
{
	const string LangKey = "GameLanguageFSFHTapTap";

	static string Strings(string lang)
	{
		return Path.Combine(Application.streamingAssetsPath, "Localization", lang + ".lproj", "Localizable.strings");
	}

	static void WriteStrings(string lang, string text)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(Strings(lang)));
		File.WriteAllText(Strings(lang), text);
	}

	static void Remove(params string[] langs)
	{
		foreach (string lang in langs)
			if (Directory.Exists(Path.GetDirectoryName(Strings(lang))))
				Directory.Delete(Path.GetDirectoryName(Strings(lang)), true);
	}

	static string[] Labels()
	{
		return UnityEngine.Object.FindObjectsOfType<LocalizeThis>().Select(l => l.GetComponent<tk2dTextMesh>().text).ToArray();
	}

	[Fact]
	public void TheParserSkipsCommentsKeepsTheFirstOfADuplicateAndBreaksLines()
	{
		TestWorld.Open();
		WriteStrings("xx", "/* a comment */\r\n\"A\" = \"First\";\n/* over\n\"B\" = \"Hidden\";\nlines */ \"C\" = \"After\";\r\n"
			+ "\"A\" = \"Second\";\n  \"D\" = \"Two\\nLines\";\n\"E\" = \"\";\n");
		try
		{
			LocalizationManager.ReadInLocalizationFile("xx");
			string[] got = new[] { "A", "B", "C", "D", "E" }.Select(k => LocalizationManager.getLocalizedString(k, "-")).ToArray();
			Assert.Equal(new[] { "first", "-", "after", "two\nlines", "-" }, got);
			Assert.True(TestWorld.Logged("trying to assign an already assigned key A"));
			LocalizationManager.Init(SystemLanguage.Russian);
			Assert.Equal("FIRST", LocalizationManager.getLocalizedString("A", "-"));
		}
		finally
		{
			Remove("xx");
			LocalizationManager.SetNewLang(SystemLanguage.English);
		}
	}

	[Fact]
	public void SwitchingTheLanguageRelabelsEveryLabelAndPicksItsFonts()
	{
		TestWorld.Open();
		string english = File.ReadAllText(Strings("en"));
		WriteStrings("de", english.Replace("= \"", "= \"De "));
		WriteStrings("ru", english.Replace("= \"", "= \"Ру "));
		Remove("fr");
		try
		{
			Assert.All(Labels(), t => Assert.NotEqual("---", t));
			LocalizationManager.SetNewLang(SystemLanguage.German);
			Assert.All(Labels(), t => Assert.StartsWith("de ", t));

			LocalizationManager.SetNewLang(SystemLanguage.Russian);
			Assert.All(Labels(), t => Assert.StartsWith("РУ ", t));
			Assert.Equal(3, PlayerPrefs.GetInt(LangKey, -1));
			FontSwitcher fonts = FontSwitcher.Instance;
			tk2dTextMesh newGame = Host.Find("NewGame").GetComponent<tk2dTextMesh>();
			Assert.Same(fonts.ruWhite, newGame.font);

			LocalizationManager.SetNewLang(SystemLanguage.French);
			Assert.True(TestWorld.Logged("Localization missing"));
			Assert.All(Labels(), t => Assert.Equal("---", t));

			LocalizationManager.SetNewLang(SystemLanguage.ChineseTraditional);
			Assert.Same(fonts.cnTraditionalWhite, newGame.font);
			LocalizationManager.SetNewLang(SystemLanguage.German);
			Assert.Same(fonts.standardWhite, newGame.font);
		}
		finally
		{
			Remove("de", "ru");
			LocalizationManager.SetNewLang(SystemLanguage.English);
		}
	}

	/// <summary>
	/// The choice is made once, when the app starts: each case runs the example afresh with the
	/// system language German and the saved index given, and reads the index it saved.
	/// </summary>
	[Theory]
	[InlineData(null, 1)]
	[InlineData(3, 3)]
	[InlineData(99, 0)]
	public void AFreshStartChoosesTheSavedElseTheSystemElseTheFirstLanguage(int? saved, int chosen)
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		string prefs = Path.Combine(dir, "PlayerPrefs.txt");
		if (saved.HasValue)
			File.WriteAllText(prefs, "i\t" + LangKey + "\t" + saved + "\n");
		var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
		};
		start.Environment["GAME_PERSISTENT_DATA_PATH"] = dir;
		start.Environment["LANG"] = start.Environment["LC_ALL"] = "de_DE.UTF-8";
		using (Process run = Process.Start(start))
		{
			run.StandardInput.WriteLine("quit");
			run.StandardInput.Close();
			string output = run.StandardOutput.ReadToEnd();
			run.WaitForExit();
			Assert.Contains(saved.HasValue ? "Lang Key found" : "No Lang Key found", output);
		}
		Assert.Matches(new Regex(LangKey + "\t" + chosen + "\n"), File.ReadAllText(prefs));
	}
}
