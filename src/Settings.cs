/*
 * Supplies app-wide constants and MailChimp endpoint and group names, which are chosen by the
 * running app's bundle identifier. It also holds a singleton that tracks a stored database version
 * in PlayerPrefsCommon. The static initializer builds that instance before Instance can return it.
 * Its constructor then reads the stored version, or seeds it on first run. DbVersion writes each
 * change back and saves at once.
 */
using UnityEngine;
using CydaNix;

public sealed class Settings
{
    public const string FLURRY_API_KEY = "YOUR_FLURRY_API_KEY";
    public const string MAILCHIMP_API_KEY = "YOUR_MAILCHIMP_API_KEY";
    public const string MAILCHIMP_LIST_ID = "YOUR_MAILCHIMP_LIST_ID";
    private const bool FORCE_PlayerPrefsCommon_CLEANING = false;
    public const bool USE_ICLOUD_SHORTCUTS = false;
    private const int DB_VERSION = 1;
    public const int ASK_FOR_REVIEW_LAUNCH_COUNT = 5;
    public const float ASK_FOR_REVIEW_HOURS_BETWEEN = 72;
    public const int ANNOUNCEMENT_MENU_VERSION = 0;
    public const string ANNOUNCEMENT_MENU_URL_STEAM = "http://store.steampowered.com/app/587000/First_Strike_Final_Hour/";

    /// <summary>
    /// Base address of the MailChimp API: the environment variable MAILCHIMP_API_URL when set (a
    /// server on this machine), else the data centre named after the key's last "-".
    /// </summary>
    public static string MAILCHIMP_API_URL {
        get {
            string url = System.Environment.GetEnvironmentVariable("MAILCHIMP_API_URL");
            if (!string.IsNullOrEmpty(url)) {
                return url.TrimEnd('/');
            }
            int dash = MAILCHIMP_API_KEY.LastIndexOf('-');
            return "https://" + (dash >= 0 ? MAILCHIMP_API_KEY.Substring(dash + 1) : "us1") + ".api.mailchimp.com";
        }
    }

    public static string MAILCHIMP_GROUPINGS_NAME {
        get {return getGroupingsName();}
    }

    public static string MAILCHIMP_GROUP_NAME {
        get {return getGroupName();}
    }

    private static string getGroupingsName() {
        string ret = "FinalHour";
        switch(Application.identifier) {
        // This identifier shares the default branch, so it and every unlisted identifier get the
        // US grouping. Each branch assigns, so "FinalHour" is never returned.
        case "ch.feinheit.games.firststrike":
        default:
            ret = "YOUR_MAILCHIMP_GROUPING_ID_US"; // for us
            break;
        case "com.evdarelstudios.firststrike.cn":
        case "com.evdarelstudios.firststrike.cn.free":
        case "com.evdarelstudios.firststrike.ca.free":
            ret = "YOUR_MAILCHIMP_GROUPING_ID_CN"; // for cn
            break;
        }
        return ret;
    }

    private static string getGroupName() {
        string ret = "Default";
        // As with the groupings, "Default" is always overwritten. Unlisted identifiers get the US
        // group, and each of the three other identifiers gets its own.
        switch(Application.identifier) {
        case "ch.feinheit.games.firststrike":
        default:
            ret = "YOUR_MAILCHIMP_GROUP_ID_US"; // for us
            break;
        case "com.evdarelstudios.firststrike.cn":
            // true cn version
            ret = "YOUR_MAILCHIMP_GROUP_ID_CN"; // for cn
            break;
        case "com.evdarelstudios.firststrike.cn.free":
            // cn demo
            ret = "YOUR_MAILCHIMP_GROUP_ID_CN_DEMO"; // for cn demo
            break;
        case "com.evdarelstudios.firststrike.ca.free":
            // demo released by ca
            ret = "YOUR_MAILCHIMP_GROUP_ID_PARTNER"; // for partnership
            break;
        }
        return ret;
    }   

    /// <summary>
    /// The constructor is private, so the static instance is the only Settings, and building it
    /// loads the stored version.
    /// </summary>
    Settings() {
        Debug.Log("Initializing Settings");
        InitPlayerPrefsCommon();
    }

    private static readonly Settings instance = new Settings();

    public static Settings Instance {
        get {
            return instance;
        }
    }

    public const string PP_DB_VERSION_KEY = "DB_VERSION";
    private int _dbVersion;

    /// <summary>
    /// On first run the key is missing, so version 0 is written and saved, and later launches read
    /// it back instead.
    /// </summary>
    public void InitPlayerPrefsCommon() {
        if (PlayerPrefsCommon.HasKey(PP_DB_VERSION_KEY)) {
            _dbVersion = PlayerPrefsCommon.GetInt(PP_DB_VERSION_KEY, 0);
        } else {
            // first time run.
            _dbVersion = 0;
            PlayerPrefsCommon.SetInt(PP_DB_VERSION_KEY, _dbVersion);
            PlayerPrefsCommon.Save();

        }
    }

    public int DbVersion {
        get {
            return _dbVersion;
        }
        set {
            // Every assignment writes the key and calls Save immediately, so the stored value
            // matches the field after each set.
            _dbVersion = value;
            PlayerPrefsCommon.SetInt(PP_DB_VERSION_KEY, _dbVersion);
            PlayerPrefsCommon.Save();
        }
    }

}
