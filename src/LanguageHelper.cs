/*
 * Maps a Unity SystemLanguage value to a lowercase two-letter language code through one switch,
 * with English as the fallback. It keeps no state, so it can be called from anywhere at any time.
 */
using UnityEngine;

public class LanguageHelper
{
    /// <summary>
    /// The result is always two lowercase letters: the switch picks an uppercase code and the
    /// return lowercases it, e.g. German gives DE, then de.
    /// </summary>
    public static string Get2LetterISOCodeFromSystemLanguage(SystemLanguage lang)
    {
        // Preset default: any enum value without a case keeps EN, so unlisted languages resolve to
        // en instead of failing.
        string twoletterLanguageCode = "EN";
        switch (lang)
        {
            case SystemLanguage.Afrikaans:
                twoletterLanguageCode = "AF";
                break;
            case SystemLanguage.Arabic:
                twoletterLanguageCode = "AR";
                break;
            case SystemLanguage.Basque:
                twoletterLanguageCode = "EU";
                break;
            case SystemLanguage.Belarusian:
                twoletterLanguageCode = "BY";
                break;
            case SystemLanguage.Bulgarian:
                twoletterLanguageCode = "BG";
                break;
            case SystemLanguage.Catalan:
                twoletterLanguageCode = "CA";
                break;
            // Chinese maps to the single code zh; no script or region is distinguished.
            case SystemLanguage.Chinese:
                twoletterLanguageCode = "ZH";
                break;
            case SystemLanguage.Czech:
                twoletterLanguageCode = "CS";
                break;
            case SystemLanguage.Danish:
                twoletterLanguageCode = "DA";
                break;
            case SystemLanguage.Dutch:
                twoletterLanguageCode = "NL";
                break;
            case SystemLanguage.English:
                twoletterLanguageCode = "EN";
                break;
            case SystemLanguage.Estonian:
                twoletterLanguageCode = "ET";
                break;
            case SystemLanguage.Faroese:
                twoletterLanguageCode = "FO";
                break;
            case SystemLanguage.Finnish:
                twoletterLanguageCode = "FI";
                break;
            case SystemLanguage.French:
                twoletterLanguageCode = "FR";
                break;
            case SystemLanguage.German:
                twoletterLanguageCode = "DE";
                break;
            case SystemLanguage.Greek:
                twoletterLanguageCode = "EL";
                break;
            case SystemLanguage.Hebrew:
                // Hebrew and Indonesian yield iw and in, the older ISO 639 forms, so code
                // comparing against he or id will not match them.
                twoletterLanguageCode = "IW";
                break;
            case SystemLanguage.Hungarian:
                twoletterLanguageCode = "HU";
                break;
            case SystemLanguage.Icelandic:
                twoletterLanguageCode = "IS";
                break;
            case SystemLanguage.Indonesian:
                twoletterLanguageCode = "IN";
                break;
            case SystemLanguage.Italian:
                twoletterLanguageCode = "IT";
                break;
            case SystemLanguage.Japanese:
                twoletterLanguageCode = "JA";
                break;
            case SystemLanguage.Korean:
                twoletterLanguageCode = "KO";
                break;
            case SystemLanguage.Latvian:
                twoletterLanguageCode = "LV";
                break;
            case SystemLanguage.Lithuanian:
                twoletterLanguageCode = "LT";
                break;
            case SystemLanguage.Norwegian:
                twoletterLanguageCode = "NO";
                break;
            case SystemLanguage.Polish:
                twoletterLanguageCode = "PL";
                break;
            case SystemLanguage.Portuguese:
                twoletterLanguageCode = "PT";
                break;
            case SystemLanguage.Romanian:
                twoletterLanguageCode = "RO";
                break;
            case SystemLanguage.Russian:
                twoletterLanguageCode = "RU";
                break;
            case SystemLanguage.SerboCroatian:
                // SerboCroatian yields sh, a single code for the whole language group.
                twoletterLanguageCode = "SH";
                break;
            case SystemLanguage.Slovak:
                twoletterLanguageCode = "SK";
                break;
            case SystemLanguage.Slovenian:
                twoletterLanguageCode = "SL";
                break;
            case SystemLanguage.Spanish:
                twoletterLanguageCode = "ES";
                break;
            case SystemLanguage.Swedish:
                twoletterLanguageCode = "SV";
                break;
            case SystemLanguage.Thai:
                twoletterLanguageCode = "TH";
                break;
            case SystemLanguage.Turkish:
                twoletterLanguageCode = "TR";
                break;
            case SystemLanguage.Ukrainian:
                // Ukrainian gives uk, the language code, not a country code.
                twoletterLanguageCode = "UK";
                break;
            // Listed explicitly, but gives the same en as the default.
            case SystemLanguage.Unknown:
                twoletterLanguageCode = "EN";
                break;
            case SystemLanguage.Vietnamese:
                twoletterLanguageCode = "VI";
                break;
        }
        // Lowercasing happens once here, so cases above are written in uppercase and a new case
        // needs no separate lowercase form.
        return twoletterLanguageCode.ToLower();
    }
}
