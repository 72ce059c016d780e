/*
 * Holds the game's active language as static state and serves lookups from it. It maps a
 * SystemLanguage to a file code, a font flag and a character mode, then loads that code's strings
 * file from streaming assets into a key/value table. The static constructor picks the supported
 * list from the app language flag. It then restores the saved index, or falls back to the device
 * language or the list's first entry. Each SetNewLang runs Init, then ReadInLocalizationFile,
 * stores the list index in PlayerPrefs and finally raises OnUpdateLanguage.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System;


namespace Localization
{
	public class LocalizationManager : MonoBehaviour
	{
		/// <summary>
		/// Set by Init for each language; Portuguese, French, Turkish and Polish also map to
		/// RUSSIAN here.
		/// </summary>
		public enum CharModes { WESTERN, RUSSIAN, CHINESE, CHINESE_SIMPLIFIED, CHINESE_TRADITIONAL, JAPANESE, THAI, KOREAN }

		/// <summary>
		/// File code of the current language, such as "de"; it stays empty until Init meets a
		/// language it has a case for.
		/// </summary>
		static string lang = string.Empty;
		/// <summary>
		/// Holds only the current language's strings, because ReadInLocalizationFile clears it
		/// before each load.
		/// </summary>
		static readonly Dictionary<string, string> table = new Dictionary<string, string>();

		private static bool _useRussianFont = false;
		private static CharModes _charMode = CharModes.WESTERN;
		
		static LocalizationManager()
		{
			CurrentLanguage = SystemLanguage.English;
			if(global::CydaNix.Util.AppLanguage.ReadLangFile().ChineseOnly){
				SupportedLanguages = getAndroidFree();
			}else{
				SupportedLanguages = getAndroidPremium();
			}
			
			if(PlayerPrefs.HasKey("GameLanguageFSFHTapTap")){
				Debug.Log("Lang Key found");
				int savedLang = PlayerPrefs.GetInt("GameLanguageFSFHTapTap", 0);
				// An index out of range, such as the -1 stored when the language was not in the
				// list, throws ArgumentOutOfRangeException, which this ArgumentException catch
				// takes, so the first supported language is used instead.
				try{
					SetNewLang(SupportedLanguages[savedLang]);
				}catch(ArgumentException){
					SetNewLang(SupportedLanguages[0]);
				}
			}else{
				Debug.Log("No Lang Key found");
				// With no saved choice, the device language is used only when it is in the
				// supported list; otherwise the first entry, English, is used.
				if(SupportedLanguages.Contains(Application.systemLanguage))
				{
					SetNewLang(Application.systemLanguage);
				}else{
					SetNewLang(SupportedLanguages[0]);
				}
			}
			Init(CurrentLanguage);
			ReadInLocalizationFile(lang);
		}

		/// <summary>
		/// Order matters: the saved preference is an index into this list, so reordering it changes
		/// which language a stored index restores.
		/// </summary>
		public static List<SystemLanguage> SupportedLanguages;

		private static List<SystemLanguage> getiOSPremiumWorldWide(){
			return new List<SystemLanguage> {
				SystemLanguage.English, SystemLanguage.German, SystemLanguage.French, SystemLanguage.Russian, 
				SystemLanguage.Spanish, SystemLanguage.Italian, 
				SystemLanguage.Portuguese, SystemLanguage.Turkish, SystemLanguage.Polish, 
				SystemLanguage.Swedish, SystemLanguage.Japanese, SystemLanguage.Korean, 
				SystemLanguage.Thai, SystemLanguage.Ukrainian
			};
		}

		private static List<SystemLanguage> getiOSPremiumChina(){
			return new List<SystemLanguage> { 
				SystemLanguage.ChineseSimplified, SystemLanguage.ChineseTraditional, SystemLanguage.English
			};
		}
		
		private static List<SystemLanguage> getAndroidPremium(){
			return new List<SystemLanguage> {
				SystemLanguage.English, SystemLanguage.German, SystemLanguage.French, SystemLanguage.Russian, 
				SystemLanguage.Spanish, SystemLanguage.Italian, 
				SystemLanguage.Portuguese, SystemLanguage.Turkish, SystemLanguage.Polish, 
				SystemLanguage.Swedish, SystemLanguage.Japanese, SystemLanguage.Korean, 
				SystemLanguage.Thai, SystemLanguage.Ukrainian
			};
		}
		
		/// <summary>
		/// Same as getAndroidPremium plus the two Chinese variants appended at the end, so indices
		/// 0 to 13 name the same languages in both lists.
		/// </summary>
		private static List<SystemLanguage> getAndroidFree(){
			return new List<SystemLanguage> {
				SystemLanguage.English, SystemLanguage.German, SystemLanguage.French, SystemLanguage.Russian, 
				SystemLanguage.Spanish, SystemLanguage.Italian, 
				SystemLanguage.Portuguese, SystemLanguage.Turkish, SystemLanguage.Polish, 
				SystemLanguage.Swedish, SystemLanguage.Japanese, SystemLanguage.Korean, 
				SystemLanguage.Thai, SystemLanguage.Ukrainian, 
				
				SystemLanguage.ChineseSimplified, SystemLanguage.ChineseTraditional
			};
		}

		public static SystemLanguage CurrentLanguage;

		public static void SetNewLang(SystemLanguage newLang){
			CurrentLanguage = newLang;
			Init(CurrentLanguage);
			ReadInLocalizationFile(lang);
			// Stores the position in SupportedLanguages, not the enum value; FindIndex gives -1
			// for a language missing from the list.
			PlayerPrefs.SetInt("GameLanguageFSFHTapTap", SupportedLanguages.FindIndex(m => m == CurrentLanguage));
			// Raised last, after the table is reloaded, so handlers read strings of the new
			// language.
			if(OnUpdateLanguage != null){
				OnUpdateLanguage();
			}
		}

		public static System.Action OnUpdateLanguage;

		/// <summary>
		/// Sets lang, the font flag and the character mode for sl and returns the code; for
		/// example, Russian gives "ru", UseRussianFont true and RUSSIAN. A language with no case
		/// keeps the previous three values, yet CurrentLanguage still becomes sl.
		/// </summary>
		public static string Init(SystemLanguage sl){
			switch(sl)
			{
			case SystemLanguage.English:
				lang = "en";
				_useRussianFont = false;
				_charMode = CharModes.WESTERN;
				break;
			case SystemLanguage.German:
				lang = "de";
				_useRussianFont = false;
				_charMode = CharModes.WESTERN;
				break;
			case SystemLanguage.Spanish:
				lang = "es";
				_useRussianFont = false;
				_charMode = CharModes.WESTERN;
				break;
			case SystemLanguage.Italian:
				lang = "it";
				_useRussianFont = false;
				_charMode = CharModes.WESTERN;
				break;
			case SystemLanguage.Swedish:
				lang = "se";
				_useRussianFont = false;
				_charMode = CharModes.WESTERN;
				break;
			case SystemLanguage.Thai:
				lang = "th";
				_useRussianFont = false;
				_charMode = CharModes.THAI;
				break;
			case SystemLanguage.Portuguese:
				lang = "pt";
				_useRussianFont = false;
				_charMode = CharModes.RUSSIAN;
				break;
			case SystemLanguage.Korean:
				lang = "ko";
				_useRussianFont = false;
				_charMode = CharModes.KOREAN;
				break;
			case SystemLanguage.Japanese:
				lang = "ja";
				_useRussianFont = false;
				_charMode = CharModes.JAPANESE;
				break;
			case SystemLanguage.Ukrainian:
				lang = "uk";
				_useRussianFont = true;
				_charMode = CharModes.RUSSIAN;
				break;
			case SystemLanguage.Russian:
				lang = "ru";
				_useRussianFont = true;
				_charMode = CharModes.RUSSIAN;
				break;
			case SystemLanguage.French:
				lang = "fr";
				_useRussianFont = true;
				_charMode = CharModes.RUSSIAN;
				break;
			case SystemLanguage.Turkish:
				lang = "tr";
				_useRussianFont = true;
				_charMode = CharModes.RUSSIAN;
				break;
			case SystemLanguage.Polish:
				lang = "pl";
				_useRussianFont = true;
				_charMode = CharModes.RUSSIAN;
				break;
			case SystemLanguage.ChineseSimplified:
				_charMode = CharModes.CHINESE_SIMPLIFIED;
				lang = "zh-Hans";
				_useRussianFont = false;
				break;
			case SystemLanguage.ChineseTraditional:
				_charMode = CharModes.CHINESE_TRADITIONAL;
				lang = "zh-Hant";
				_useRussianFont = false;
				break;
			// Plain Chinese loads the Simplified file but keeps its own CHINESE mode.
			case SystemLanguage.Chinese:
				_charMode = CharModes.CHINESE;
				lang = "zh-Hans";
				_useRussianFont = false;
				break;
			}
			CurrentLanguage = sl;
			return lang;
		}

		/// <summary>
		/// Rebuilds the table from Localization/&lt;code&gt;.lproj/Localizable.strings under
		/// streaming assets, so "de" reads Localization/de.lproj/Localizable.strings; each entry is
		/// a "key" = "value"; line.
		/// </summary>
		public static void ReadInLocalizationFile(string langCode){
			table.Clear();
			string[] lines;
			string path = Path.Combine(Application.streamingAssetsPath,"Localization/"+langCode+".lproj/Localizable.strings");
			string fileText = string.Empty;

			// The empty loop polls isDone, so this call blocks until the request finishes.
			WWW reader = new WWW(path);
			while(!reader.isDone){
			}
			// On error only a message is logged, and parsing goes on with whatever text the
			// request returned.
			if(reader.error != null)
			{
				UnityEngine.Debug.LogError("Localization missing");
			}
			fileText = reader.text;
			Debug.Log("Loaded Quests on Android");
			// Splits on CRLF, CR or LF, so files with any line ending parse the same way.
			lines = Regex.Split(fileText, "\r\n|\r|\n");
			Debug.Log("------------> read in " + lines.Length);
			bool findingMultilineComment = false;
			foreach(string lineorig in lines){
				string line = lineorig.Trim();
				if(line == string.Empty){
					continue;
				}
				if(findingMultilineComment == false && line.StartsWith("/*")){
					findingMultilineComment = true;
				}
				if(findingMultilineComment == true && line.IndexOf("*/") >= 0){
					findingMultilineComment = false;
					//cut text behind comment ends instad of throwing away whole line
					line = line.Substring(line.IndexOf("*/") + 2).Trim();
				}
				
				if (findingMultilineComment == true) {
					continue;
				}
				
				// Each quoted part must start with a non-quote character, so "" keys or values
				// never match. For example, "HI" = "Hi\nthere"; gives key HI and a value
				// containing a real line break, because the literal backslash-n is replaced.
				Regex langPattern = new Regex(@"\""([^\""].*)\""\s*=\s*\""([^\""].*)\"";");
				Match langMatch = langPattern.Match(line);
				if(langMatch.Success){
					string key = langMatch.Groups[1].Value;
					string value = langMatch.Groups[2].Value.Replace("\\n", "\n");
					if(key != string.Empty && value != string.Empty){
						// On a duplicate key the first value stays, and later ones are logged and
						// skipped.
						try{
							LocalizationManager.table.Add(key, value);
						}catch(System.ArgumentException){
							UnityEngine.Debug.LogWarning("trying to assign an already assigned key " + key + " with value " + value + ". \nSKIPPING");
						}
					}
				}
			}
		}
		
		public static string GetLanguage(){
			return lang;
		}

		public static bool UseRussianFont{
			get { return _useRussianFont; }
		}

		public static CharModes CharMode{
			get { return _charMode; }
		}
		
		/// <summary>
		/// Found text is upper-cased when UseRussianFont is set and lower-cased otherwise, so
		/// French "Bonjour" returns "BONJOUR" and English "Hello" returns "hello". A missing key
		/// returns defaultString unchanged.
		/// </summary>
		public static string getLocalizedString(string key, string defaultString){
			if(table.ContainsKey(key)){
				if(UseRussianFont){
					return table[key].ToUpper();
				}
				return table[key].ToLower();
			}
			return defaultString;
		}
	}
}
