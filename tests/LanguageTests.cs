/*
 * Tests localization in four parts: parsing a strings file, relabelling and re-fonting every
 * LocalizeThis label on a language change, the shipped New game text for each language, and the
 * language a fresh process chooses at start. The parser test writes a Localizable.strings under
 * streaming assets and deletes its folder afterwards. Every language test restores English in
 * finally, because LocalizationManager's state outlives the test. The start test runs Example.dll
 * as a separate process with its own persistent data folder and locale variables, then reads the
 * saved language index back from that process's PlayerPrefs file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CydaNix.Util;
using Localization;
using UnityEngine;
using Xunit;

public class LanguageTests
{
	/// <summary>
	/// The PlayerPrefs key under which the chosen language index is saved. The start test writes
	/// this key into the prefs file and matches it when reading the file back.
	/// </summary>
	const string LangKey = "GameLanguageFSFHTapTap";

	/// <summary>
	/// Builds the path Localization/&lt;lang&gt;.lproj/Localizable.strings under streaming assets.
	/// </summary>
	static string Strings(string lang)
	{
		return Path.Combine(Application.streamingAssetsPath, "Localization", lang + ".lproj", "Localizable.strings");
	}

	static void WriteStrings(string lang, string text)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(Strings(lang)));
		File.WriteAllText(Strings(lang), text);
	}

	/// <summary>
	/// Deletes each language's .lproj folder recursively and skips folders that do not exist, so
	/// the cleanup does not throw when a write never happened.
	/// </summary>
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

	static string[] Texts()
	{
		// Looks each label's ID up with "---" as the fallback, so a label that has no string shows
		// up as "---".
		return UnityEngine.Object.FindObjectsOfType<LocalizeThis>().Select(l => LocalizationManager.getLocalizedString(l.myID, "---")).ToArray();
	}

	[Fact]
	public void TheParserSkipsCommentsKeepsTheFirstOfADuplicateAndBreaksLines()
	{
		TestWorld.Open();
		// The input mixes CRLF and LF endings, a comment that spans two entries, a repeated key A,
		// an escaped newline in D and an empty value in E.
		WriteStrings("xx", "/* a comment */\r\n\"A\" = \"First\";\n/* over\n\"B\" = \"Hidden\";\nlines */ \"C\" = \"After\";\r\n"
			+ "\"A\" = \"Second\";\n  \"D\" = \"Two\\nLines\";\n\"E\" = \"\";\n");
		try
		{
			LocalizationManager.ReadInLocalizationFile("xx");
			string[] got = new[] { "A", "B", "C", "D", "E" }.Select(k => LocalizationManager.getLocalizedString(k, "-")).ToArray();
			// Values come back lower-cased. B is hidden inside the comment, the first A wins, and
			// the empty E falls back to "-".
			Assert.Equal(new[] { "first", "-", "after", "two\nlines", "-" }, got);
			Assert.True(TestWorld.Logged("trying to assign an already assigned key A"));
			LocalizationManager.Init(SystemLanguage.Russian);
			// After Init with Russian, the test expects the same key in upper case.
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
		try
		{
			// Before any switch, no label may show the "---" fallback.
			Assert.All(Labels(), t => Assert.NotEqual("---", t));
			LocalizationManager.SetNewLang(SystemLanguage.German);
			Assert.Equal(Texts(), Labels());
			Assert.Contains("neues spiel", Labels());

			LocalizationManager.SetNewLang(SystemLanguage.Russian);
			Assert.Equal(Texts(), Labels());
			Assert.Contains("НОВАЯ ИГРА", Labels());
			// Russian must be saved as index 3 under LangKey.
			Assert.Equal(3, PlayerPrefs.GetInt(LangKey, -1));
			FontSwitcher fonts = FontSwitcher.Instance;
			tk2dTextMesh newGame = Host.Find("NewGame").GetComponent<tk2dTextMesh>();
			// Russian, Traditional Chinese and German each give the same label a different font
			// from the FontSwitcher.
			Assert.Same(fonts.ruWhite, newGame.font);

			LocalizationManager.SetNewLang(SystemLanguage.ChineseTraditional);
			Assert.Same(fonts.cnTraditionalWhite, newGame.font);
			LocalizationManager.SetNewLang(SystemLanguage.German);
			Assert.Same(fonts.standardWhite, newGame.font);
		}
		finally
		{
			LocalizationManager.SetNewLang(SystemLanguage.English);
		}
	}

	/// <summary>The shipped texts of every language the game selects, as the New game label shows them.</summary>
	[Fact]
	public void EveryLanguageTheGameSelectsShowsItsTexts()
	{
		TestWorld.Open();
		var newGame = new (SystemLanguage, string)[] {
			(SystemLanguage.English, "new game"), (SystemLanguage.German, "neues spiel"), (SystemLanguage.Spanish, "nueva partida"),
			(SystemLanguage.Italian, "nuova partita"), (SystemLanguage.Swedish, "nytt spel"), (SystemLanguage.Thai, "เกมใหม่"),
			(SystemLanguage.Portuguese, "novo jogo"), (SystemLanguage.Korean, "새 게임"), (SystemLanguage.Japanese, "ニューゲーム"),
			(SystemLanguage.Ukrainian, "НОВА ГРА"), (SystemLanguage.Russian, "НОВАЯ ИГРА"), (SystemLanguage.French, "NOUVELLE PARTIE"),
			(SystemLanguage.Turkish, "YENİ OYUN"), (SystemLanguage.Polish, "NOWA GRA"), (SystemLanguage.ChineseSimplified, "新游戏"),
			(SystemLanguage.ChineseTraditional, "新遊戲"), (SystemLanguage.Chinese, "新游戏") };
		try
		{
			foreach (var (language, text) in newGame)
			{
				LocalizationManager.SetNewLang(language);
				Assert.Equal(text, Host.Find("NewGame").GetComponent<tk2dTextMesh>().text);
			}
		}
		finally
		{
			LocalizationManager.SetNewLang(SystemLanguage.English);
		}
	}

	/// <summary>
	/// The choice is made once, when the app starts: each case runs the example afresh with the
	/// system language, the saved index and the chineseonly file given, and reads the index it saved.
	/// </summary>
	[Theory]
	[InlineData(null, "de_DE.UTF-8", false, 1)]
	[InlineData(null, "zh_CN.UTF-8", true, 14)]
	[InlineData(3, "de_DE.UTF-8", false, 3)]
	[InlineData(99, "de_DE.UTF-8", false, 0)]
	public void AFreshStartChoosesTheSavedElseTheSystemElseTheFirstLanguage(int? saved, string system, bool chineseOnly, int chosen)
	{
		// Each case gets its own temporary folder, passed to the process as its persistent data
		// path, so one case's saved prefs cannot reach another.
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		string prefs = Path.Combine(dir, "PlayerPrefs.txt");
		if (saved.HasValue)
			File.WriteAllText(prefs, "i\t" + LangKey + "\t" + saved + "\n");
		string chineseFile = Path.Combine(Application.dataPath, "Resources", "chineseonly.txt");
		// The chineseonly file is shared by every case, so its text is kept here and written back
		// in finally.
		string kept = File.ReadAllText(chineseFile);
		AppLanguage.WriteLangFile(new LanguageObject { ChineseOnly = chineseOnly });
		try
		{
			var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
			};
			start.Environment["GAME_PERSISTENT_DATA_PATH"] = dir;
			// LANG and LC_ALL give the process the system language it sees.
			start.Environment["LANG"] = start.Environment["LC_ALL"] = system;
			using (Process run = Process.Start(start))
			{
				// Writing quit and closing standard input ends the run. Reading all output before
				// WaitForExit keeps a full output pipe from blocking the process.
				run.StandardInput.WriteLine("quit");
				run.StandardInput.Close();
				string output = run.StandardOutput.ReadToEnd();
				run.WaitForExit();
				Assert.Contains(saved.HasValue ? "Lang Key found" : "No Lang Key found", output);
			}
			// Per case: no saved index with a German system gives 1; a Chinese system with the
			// chineseonly flag gives 14; a saved 3 is kept; an out-of-range 99 falls back to 0.
			Assert.Matches(new Regex(LangKey + "\t" + chosen + "\n"), File.ReadAllText(prefs));
		}
		finally
		{
			File.WriteAllText(chineseFile, kept);
		}
	}
}
