/*
 * Counts each game the human alliance plays and wins, along with super weapon unlocks, rocket
 * launches and super weapon launches, then turns those counters into Steam achievements and Steam
 * stats. OnEnable registers the object as a game status listener and creates the Steam callback
 * objects. HandleGameStateStarted counts a play and subscribes to the tech tree and rocket events
 * that feed the other counters. HandleGameStateStopped counts a win, checks every achievement and
 * calls StoreStats. StoreStats writes to Steam only while m_bStoreStats is set, which
 * UnlockAchievement sets and a successful store clears, so stats go out only after an unlock or a
 * failed earlier store.
 */
using UnityEngine;
using Steamworks;
using Models;
using A = Models.UsedAlliances.AllianceName;

public class SteamStatsAndAchievements : MonoBehaviour, GameStatusListener {

	/// <summary>
	/// Each value's int doubles as an index into m_Achievements, and its ToString name is the API
	/// name sent to SteamUserStats.SetAchievement, so reordering or renaming values changes both.
	/// </summary>
	public enum Achievement : int {
	FS_00_WIN_TWICE_USA,
	FS_01_OCCUPY_SA_AS_USA,
	FS_02_WIN_TWICE_EUROPE,
	FS_03_OCCUPY_A_AS_EUROPE,
	FS_04_WIN_TWICE_NK,
	FS_05_OCCUPY_OCEANIA_NK,
	FS_06_WIN_TWICE_RUSSIA,
	FS_07_WIN_TWICE_INDIA,
	FS_08_UNLOCK_ALL_SW,
	FS_09_WIN_AS_ALL,
	FS_10_WIN_AGAINST_8,
	FS_11_WIN_AGAINST_9,
	FS_12_WIN_AGAINST_10,
	FS_13_DCIPHER_END_MSG,
	FS_14_PLAYED_MORE_THAN_10,
	FS_15_PLAYED_MORE_THAN_20,
	FS_16_PLAYED_MORE_THAN_50,
	FS_17_WORLD_PEACE,
	FS_18_PLAY_AS_USA,
	FS_19_WIN_AS_USA,
	FS_20_PLAY_AS_EUROPE,
	FS_21_WIN_AS_EUROPE,
	FS_22_PLAY_AS_NK,
	FS_23_WIN_AS_NK,
	FS_24_PLAY_AS_RUSSIA,
	FS_25_WIN_AS_RUSSIA,
	FS_26_PLAY_AS_INDIA,
	FS_27_WIN_AS_INDIA,
	FS_28_PLAY_AS_ISRAEL,
	FS_29_WIN_AS_ISRAEL,
	FS_30_PLAY_AS_CHINA,
	FS_31_WIN_AS_CHINA,
	FS_32_PLAY_AS_IRAN,
	FS_33_WIN_AS_IRAN,
	FS_34_PLAY_AS_BRAZIL,
	FS_35_WIN_AS_BRAZIL,
	FS_36_PLAY_AS_SA,
	FS_37_WIN_AS_SA,
	FS_38_PLAY_AS_AUSTRALIA,
	FS_39_WIN_AS_AUSTRALIA,
	FS_40_HARDCORE_USA,
	FS_41_HARDCORE_EUROPE,
	FS_42_HARDCORE_NK,
	FS_43_HARDCORE_RUSSIA,
	FS_44_HARDCORE_INDIA,
	FS_45_HARDCORE_ISRAEL,
	FS_46_HARDCORE_CHINA,
	FS_47_HARDCORE_IRAN,
	FS_48_HARDCORE_BRAZIL,
	FS_49_HARDCORE_SA,
	FS_50_HARDCORE_AUSTRALIA,
	FS_51_HARDCORE_KASACHSTAN,
	FS_52_HARDCORE_ALL
};

	// Our GameID
	private CGameID m_GameID;


	/// <summary>
	/// The first instance to run Awake fills this; a later instance leaves it unchanged.
	/// </summary>
	public static SteamStatsAndAchievements Instance;

	void Awake() {
		//Singleton
		if (Instance == null) {
			Instance = this;
		}
	}

	// Did we get the stats from Steam?
	private bool m_bRequestedStats;
	private bool m_bStatsValid;

	// Should we store stats this frame?
	private bool m_bStoreStats;

	/// <summary>
	/// When false, StoreStats, UnlockAchievement and both store handlers return at once, but
	/// counting still goes on; an achievement checked then stays unmarked and can unlock once this
	/// is true again.
	/// </summary>
	public bool UseAchievements = true;
	
	/// <summary>
	/// Entry i must describe enum value i, because CheckForUnlockAchievement looks entries up by
	/// (int)ach; a missing or shifted entry would test or unlock the wrong achievement.
	/// </summary>
	private Achievement_t[] m_Achievements = new Achievement_t[] {
	new Achievement_t(Achievement.FS_00_WIN_TWICE_USA, "Unlocked Russia!", "Won twice playing as the USA!"),
	new Achievement_t(Achievement.FS_01_OCCUPY_SA_AS_USA, "Unlocked Brazil!", "Occupied all of South Amercica!"),
	new Achievement_t(Achievement.FS_02_WIN_TWICE_EUROPE, "Unlocked India!", "Won twice as Europe!"),
	new Achievement_t(Achievement.FS_03_OCCUPY_A_AS_EUROPE, "Unlocked South Africa!", "Occupied all of Africa!"),
	new Achievement_t(Achievement.FS_04_WIN_TWICE_NK, "Unlocked Israel!", "Won twice as North Korea!"),
	new Achievement_t(Achievement.FS_05_OCCUPY_OCEANIA_NK, "Unlocked Australia!", "Occupied all of Oceania!"),
	new Achievement_t(Achievement.FS_06_WIN_TWICE_RUSSIA, "Unlocked China!", "Won twice as Russia!"),
	new Achievement_t(Achievement.FS_07_WIN_TWICE_INDIA, "Unlocked Iran!", "Won twice as India & Pakistan!"),
	new Achievement_t(Achievement.FS_08_UNLOCK_ALL_SW, "Unlocked all Superweapons!", "Unlocked all Superweapons!"),
	new Achievement_t(Achievement.FS_09_WIN_AS_ALL, "Won with every Nation!", "Won with every Nation!"),
	new Achievement_t(Achievement.FS_10_WIN_AGAINST_8, "Won against 8 opponents!", "Won against 8 opponents!"),
	new Achievement_t(Achievement.FS_11_WIN_AGAINST_9, "Won against 9 opponents!", "Won against 9 opponents!"),
	new Achievement_t(Achievement.FS_12_WIN_AGAINST_10, "Won against 10 opponents!", "Won against 10 opponents!"),	
	new Achievement_t(Achievement.FS_13_DCIPHER_END_MSG, "Deciphered end message!", "Deciphered end message!"),	
	new Achievement_t(Achievement.FS_14_PLAYED_MORE_THAN_10, "Played more than 10 games!", "Played more than 10 games!"),	
	new Achievement_t(Achievement.FS_15_PLAYED_MORE_THAN_20, "Played more than 20 games!", "Played more than 20 games!"),	
	new Achievement_t(Achievement.FS_16_PLAYED_MORE_THAN_50, "Played more than 50 games!", "Played more than 50 games!"),	
	new Achievement_t(Achievement.FS_17_WORLD_PEACE, "Achieved World Peace!", "Achieved World Peace!"),
	new Achievement_t(Achievement.FS_18_PLAY_AS_USA, "Played as the USA", "Played as the USA"),
	new Achievement_t(Achievement.FS_19_WIN_AS_USA, "Won with the USA", "Won with the USA"),
	new Achievement_t(Achievement.FS_20_PLAY_AS_EUROPE, "Played as Europe", "Played as Europe"),
	new Achievement_t(Achievement.FS_21_WIN_AS_EUROPE, "Won with Europe", "Won with Europe"),
	new Achievement_t(Achievement.FS_22_PLAY_AS_NK, "Played as North Korea", "Played as North Korea"),
	new Achievement_t(Achievement.FS_23_WIN_AS_NK, "Won with North Korea", "Won with North Korea"),
	new Achievement_t(Achievement.FS_24_PLAY_AS_RUSSIA, "Play as Russia", "Play as Russia"),
	new Achievement_t(Achievement.FS_25_WIN_AS_RUSSIA, "Won with Russia", "Won with Russia"),
	new Achievement_t(Achievement.FS_26_PLAY_AS_INDIA, "Played as India & Pakistan", "Played as India & Pakistan"),
	new Achievement_t(Achievement.FS_27_WIN_AS_INDIA, "Won with India & Pakistan", "Won with India & Pakistan"),
	new Achievement_t(Achievement.FS_28_PLAY_AS_ISRAEL, "Played as Israel", "Played as Israel"),
	new Achievement_t(Achievement.FS_29_WIN_AS_ISRAEL, "Won with Israel", "Won with Israel"),
	new Achievement_t(Achievement.FS_30_PLAY_AS_CHINA, "Played as China", "Played as China"),
	new Achievement_t(Achievement.FS_31_WIN_AS_CHINA, "Won with China", "Won with China"),
	new Achievement_t(Achievement.FS_32_PLAY_AS_IRAN, "Played as Iran", "Played as Iran"),
	new Achievement_t(Achievement.FS_33_WIN_AS_IRAN, "Won with Iran", "Won with Iran"),
	new Achievement_t(Achievement.FS_34_PLAY_AS_BRAZIL, "Played as Brazil", "Played as Brazil"),
	new Achievement_t(Achievement.FS_35_WIN_AS_BRAZIL, "Won with Brazil", "Won with Brazil"),
	new Achievement_t(Achievement.FS_36_PLAY_AS_SA, "Played as South Africa", "Played as South Africa"),
	new Achievement_t(Achievement.FS_37_WIN_AS_SA, "Won with South Africa", "Won with South Africa"),
	new Achievement_t(Achievement.FS_38_PLAY_AS_AUSTRALIA, "Played as Australia", "Played as Australia"),
	new Achievement_t(Achievement.FS_39_WIN_AS_AUSTRALIA, "Won with Austrlia", "Won with Austrlia"),	
	new Achievement_t(Achievement.FS_40_HARDCORE_USA, "Beat Hardcore Mode with USA", "Beat Hardcore Mode with USA"),	
	new Achievement_t(Achievement.FS_41_HARDCORE_EUROPE, "Beat Hardcore Mode with Europe", "Beat Hardcore Mode with Europe"),	
	new Achievement_t(Achievement.FS_42_HARDCORE_NK, "Beat Hardcore Mode with North Korea", "Beat Hardcore Mode with North Korea"),	
	new Achievement_t(Achievement.FS_43_HARDCORE_RUSSIA, "Beat Hardcore Mode with Russia", "Beat Hardcore Mode with Russia"),	
	new Achievement_t(Achievement.FS_44_HARDCORE_INDIA, "Beat core Mode with India", "Beat core Mode with India"),	
	new Achievement_t(Achievement.FS_45_HARDCORE_ISRAEL, "Beat core Mode with Israel", "Beat core Mode with Israel"),	
	new Achievement_t(Achievement.FS_46_HARDCORE_CHINA, "Beat core Mode with China", "Beat core Mode with China"),	
	new Achievement_t(Achievement.FS_47_HARDCORE_IRAN, "Beat core Mode with Iran", "Beat core Mode with Iran"),	
	new Achievement_t(Achievement.FS_48_HARDCORE_BRAZIL, "Beat core Mode with Brazil", "Beat core Mode with Brazil"),	
	new Achievement_t(Achievement.FS_49_HARDCORE_SA, "Beat core Mode with South Africa", "Beat core Mode with South Africa"),	
	new Achievement_t(Achievement.FS_50_HARDCORE_AUSTRALIA, "Beat core Mode with Australia", "Beat core Mode with Australia"),	
	new Achievement_t(Achievement.FS_51_HARDCORE_KASACHSTAN, "Beat core Mode with Kasachstan", "Beat core Mode with Kasachstan"),	
	new Achievement_t(Achievement.FS_52_HARDCORE_ALL, "Beat core Mode with every Superpower!", "Beat core Mode with every Superpower!")	
	};

	/// <summary>
	/// Returns the array itself, not a copy, so readers see m_bAchieved change as achievements
	/// unlock, and changes they make reach this class.
	/// </summary>
	public Achievement_t[] AchievementsData {
		get { return m_Achievements; }
	}

	// Game ID
	public string GameID
	{
		// The app id Steam gave when the script was enabled.
		get { return m_GameID.ToString(); }
	}

	void OnEnable()
	{
		// The app id is read once here; OnUserStatsStored and OnAchievementStored compare incoming
		// callbacks against it.
		m_GameID = new CGameID(SteamUtils.GetAppID());
		// The Callback objects are kept in fields so they stay referenced while Steam answers are
		// dispatched.
		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
		// This registration lets the game call HandleGameStateStarted and HandleGameStateStopped
		// on this object.
		GameModel.AddGameStatusListener(this);
	}

	#region Counted from play
	/// <summary>A new game is a play for the human alliance (a continue or load is not); its tech tree and the game's rockets are followed.</summary>
	public void HandleGameStateStarted() {
		AllianceModel human = Shell.Instance.Game.GetPlayerAlliance();
		// A game restored from a save is skipped, so continuing one game doesn't count it as a
		// second play; the win check at stop still applies to it.
		if (!Shell.Instance.Game.FromSave) {
			Count(human.Name, false);
			m_play_total++;
		}
		// This is how m_unlocked_sw and m_total_superweapons_fired get fed; only the human
		// alliance's tech tree is watched.
		human.GetTechTree().SuperWeaponUpdateEvent += OnSuperWeaponUpdate;
		// Removing before adding keeps a single subscription if the same Game object starts again,
		// so each launch is counted once.
		Shell.Instance.Game.RocketLaunched -= OnRocketLaunched;
		Shell.Instance.Game.RocketLaunched += OnRocketLaunched;
	}

	/// <summary>The game is over: won if the human alliance still stands; then the achievements and the stats are stored.</summary>
	public void HandleGameStateStopped() {
		AllianceModel human = Shell.Instance.Game.GetPlayerAlliance();
		// The human alliance counts as winning if it is still alive when the game stops, whoever
		// else remains.
		if (human.IsAlive) {
			Count(human.Name, true);
			m_win_total++;
		}
		// Checking must come before StoreStats, because an unlock here is what sets m_bStoreStats
		// and lets the stats go out in the same call.
		CheckAllAchievements();
		StoreStats();
	}

	// The super weapon types counted as unlocked (bit 1 << type).
	private int unlockedTypes;

	void OnRocketLaunched(Weapon weapon) {
		// Launches by nations without an alliance, or by computer alliances, are not counted.
		if (weapon.LaunchNation.Alliance != null && weapon.LaunchNation.Alliance.IsHuman)
			m_total_rockets_fired++;
	}

	/// <summary>Researchable is unlocked (locked while Idle), each type counted once; out on its mission is fired.</summary>
	void OnSuperWeaponUpdate(object sender, AI.SuperWeaponUpdateArgs e) {
		// The shift binds tighter than &, so this tests the single bit for the type: type 3 gives
		// mask 8; the first CanResearch for it sets bit 8 and adds one, and a later CanResearch
		// for type 3 finds the bit set and adds nothing. Since an int shift uses only the low five
		// bits of its count, types must stay below 32 to get distinct bits.
		if (e.WeaponState == AI.TechTreeSuperWeapon.WeaponStates.CanResearch && (unlockedTypes & 1 << (int)e.WeaponType) == 0) {
			// unlockedTypes is never cleared, so a type counts once for the lifetime of this
			// component, across games.
			unlockedTypes |= 1 << (int)e.WeaponType;
			m_unlocked_sw++;
		}
		else if (e.WeaponState == AI.TechTreeSuperWeapon.WeaponStates.InUse)
			m_total_superweapons_fired++;
	}

	/// <summary>
	/// won picks between the win counter and the play counter: a start calls this with false and a
	/// win with true, so one won game raises both. Alliance names missing from the switch change no
	/// counter here, but the callers still raise m_play_total and m_win_total.
	/// </summary>
	void Count(A alliance, bool won) {
		switch (alliance) {
		case A.USA: if (won) m_win_usa++; else m_played_usa++; break;
		case A.Russia: if (won) m_win_russia++; else m_played_russia++; break;
		case A.WesternEurope: if (won) m_win_europe++; else m_played_europe++; break;
		case A.China: if (won) m_win_china++; else m_played_china++; break;
		case A.Brasil: if (won) m_win_brazil++; else m_played_brazil++; break;
		case A.SouthAfrica: if (won) m_win_south_africa++; else m_played_south_africa++; break;
		case A.Israel: if (won) m_win_israel++; else m_played_israel++; break;
		case A.Iran: if (won) m_win_iran++; else m_played_iran++; break;
		case A.IndiaPakistan: if (won) m_win_india++; else m_played_india++; break;
		case A.NorthKorea: if (won) m_win_north_korea++; else m_played_north_korea++; break;
		case A.Australia: if (won) m_win_australia++; else m_played_australia++; break;
		// Kazakhstan feeds the counters spelled kasachstan, which StoreStats sends as
		// WIN_KASACHSTAN and PLAYS_KASACHSTAN.
		case A.Kazakhstan: if (won) m_win_kasachstan++; else m_played_kasachstan++; break;
		}
	}

	/// <summary>Whether the counters reach what the achievement's name states; false for those they can't tell.</summary>
	bool Reached(Achievement ach) {
		// Values without a case (the occupy, opponent-count, decipher, world peace and hardcore
		// achievements) reach default and return false, so CheckForUnlockAchievement never unlocks
		// them.
		switch (ach) {
		case Achievement.FS_00_WIN_TWICE_USA: return m_win_usa >= 2;
		case Achievement.FS_02_WIN_TWICE_EUROPE: return m_win_europe >= 2;
		case Achievement.FS_04_WIN_TWICE_NK: return m_win_north_korea >= 2;
		case Achievement.FS_06_WIN_TWICE_RUSSIA: return m_win_russia >= 2;
		case Achievement.FS_07_WIN_TWICE_INDIA: return m_win_india >= 2;
		// Needs one fewer unlocked type than SuperWeaponTypes has values, so one of the enum's
		// values never has to be unlocked.
		case Achievement.FS_08_UNLOCK_ALL_SW: return m_unlocked_sw >= System.Enum.GetValues(typeof(SuperWeaponTypes)).Length - 1;
		// True only when each of the twelve alliance win counters is at least one; a single
		// alliance with no win keeps it false.
		case Achievement.FS_09_WIN_AS_ALL: return m_win_usa > 0 && m_win_russia > 0 && m_win_europe > 0 && m_win_china > 0 && m_win_brazil > 0 && m_win_south_africa > 0
			&& m_win_israel > 0 && m_win_iran > 0 && m_win_india > 0 && m_win_north_korea > 0 && m_win_australia > 0 && m_win_kasachstan > 0;
		// Strictly greater: after ten counted plays this is false, and the eleventh play makes it
		// true.
		case Achievement.FS_14_PLAYED_MORE_THAN_10: return m_play_total > 10;
		case Achievement.FS_15_PLAYED_MORE_THAN_20: return m_play_total > 20;
		case Achievement.FS_16_PLAYED_MORE_THAN_50: return m_play_total > 50;
		case Achievement.FS_18_PLAY_AS_USA: return m_played_usa > 0;
		case Achievement.FS_19_WIN_AS_USA: return m_win_usa > 0;
		case Achievement.FS_20_PLAY_AS_EUROPE: return m_played_europe > 0;
		case Achievement.FS_21_WIN_AS_EUROPE: return m_win_europe > 0;
		case Achievement.FS_22_PLAY_AS_NK: return m_played_north_korea > 0;
		case Achievement.FS_23_WIN_AS_NK: return m_win_north_korea > 0;
		case Achievement.FS_24_PLAY_AS_RUSSIA: return m_played_russia > 0;
		case Achievement.FS_25_WIN_AS_RUSSIA: return m_win_russia > 0;
		case Achievement.FS_26_PLAY_AS_INDIA: return m_played_india > 0;
		case Achievement.FS_27_WIN_AS_INDIA: return m_win_india > 0;
		case Achievement.FS_28_PLAY_AS_ISRAEL: return m_played_israel > 0;
		case Achievement.FS_29_WIN_AS_ISRAEL: return m_win_israel > 0;
		case Achievement.FS_30_PLAY_AS_CHINA: return m_played_china > 0;
		case Achievement.FS_31_WIN_AS_CHINA: return m_win_china > 0;
		case Achievement.FS_32_PLAY_AS_IRAN: return m_played_iran > 0;
		case Achievement.FS_33_WIN_AS_IRAN: return m_win_iran > 0;
		case Achievement.FS_34_PLAY_AS_BRAZIL: return m_played_brazil > 0;
		case Achievement.FS_35_WIN_AS_BRAZIL: return m_win_brazil > 0;
		case Achievement.FS_36_PLAY_AS_SA: return m_played_south_africa > 0;
		case Achievement.FS_37_WIN_AS_SA: return m_win_south_africa > 0;
		case Achievement.FS_38_PLAY_AS_AUSTRALIA: return m_played_australia > 0;
		case Achievement.FS_39_WIN_AS_AUSTRALIA: return m_win_australia > 0;
		default: return false;
		}
	}
	#endregion
	
	void OnDisable()
	{
		
	}

	public void CheckForUnlockAchievement (Achievement ach)
	{
		// m_bAchieved is checked first, so an achievement already marked in this session skips
		// Reached and isn't sent to Steam again.
		if (!m_Achievements[(int)ach].m_bAchieved && Reached(ach))
			UnlockAchievement(m_Achievements[(int)ach]);
	}

	public void CheckAllAchievements ()
	{
		// Walks every enum value, so each entry of m_Achievements is tested once per stopped game.
		foreach (Achievement ach in System.Enum.GetValues(typeof(Achievement)))
			CheckForUnlockAchievement(ach);
	}

	// Total Stats
	public int m_win_usa;
	/// <summary>
	/// These public counters are serialized by Unity, so their starting values come from the scene
	/// or prefab; during play only this class's handlers raise them.
	/// </summary>
	public int m_win_russia;
	public int m_win_europe;
	public int m_win_china;	
	public int m_win_brazil;	
	public int m_win_south_africa;	
	public int m_win_israel;
	public int m_win_iran;
	public int m_win_india;
	public int m_win_north_korea;
	public int m_win_australia;
	public int m_win_kasachstan;
	/// <summary>
	/// Raised together with the per-alliance win counter, so it counts wins for any alliance,
	/// including ones the switch in Count leaves out.
	/// </summary>
	public int m_win_total;
	/// <summary>
	/// Counts only new games, not loaded ones, and drives the more-than-10, -20 and -50
	/// achievements.
	/// </summary>
	public int m_play_total;
	public int m_unlocked_sw;
	public int m_total_rockets_fired;
	public int m_total_superweapons_fired;

	public int m_played_usa;
	public int m_played_russia;
	public int m_played_europe;
	public int m_played_china;	
	public int m_played_brazil;	
	public int m_played_south_africa;	
	public int m_played_israel;
	public int m_played_iran;
	public int m_played_india;
	public int m_played_north_korea;
	public int m_played_australia;
	public int m_played_kasachstan;
	
	/// <summary>
	/// Created in OnEnable; SteamAPI.RunCallbacks hands each Steam answer to the handler below.
	/// </summary>
	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	/// <summary>
	/// OnUserStatsStored receives the result of SteamUserStats.StoreStats through this.
	/// </summary>
	protected Callback<UserStatsStored_t> m_UserStatsStored;
	/// <summary>
	/// OnAchievementStored receives each achievement stored on Steam through this.
	/// </summary>
	protected Callback<UserAchievementStored_t> m_UserAchievementStored;

	/// <summary>
	/// Called from HandleGameStateStopped; with m_bStoreStats clear it does nothing, so a game that
	/// unlocks nothing sends no stats.
	/// </summary>
	public	void StoreStats()
	{
		if (!UseAchievements)
			return;

		if (m_bStoreStats)	
		{		
			// Each counter is written to the Steam stat with the given API name; the names must
			// match the stats defined for the app, or Steam will not accept that value.
			SteamUserStats.SetStat("WIN_USA", m_win_usa);
			SteamUserStats.SetStat("WIN_RUSSIA", m_win_russia);
			SteamUserStats.SetStat("WIN_EUROPE", m_win_europe);	
			SteamUserStats.SetStat("WIN_CHINA", m_win_china);	
			SteamUserStats.SetStat("WIN_BRAZIL", m_win_brazil);	
			SteamUserStats.SetStat("WIN_SOUTH_AFRICA", m_win_south_africa);	
			SteamUserStats.SetStat("WIN_ISRAEL", m_win_israel);	
			SteamUserStats.SetStat("WIN_IRAN", m_win_iran);	
			SteamUserStats.SetStat("WIN_INDIA", m_win_india);	
			SteamUserStats.SetStat("WIN_NORTH_KOREA", m_win_north_korea);	
			SteamUserStats.SetStat("WIN_AUSTRALIA", m_win_australia);	
			SteamUserStats.SetStat("WIN_KASACHSTAN", m_win_kasachstan);	
			SteamUserStats.SetStat("TOTAL_WINS", m_win_total);
			SteamUserStats.SetStat("TOTAL_PLAYS", m_play_total);
			SteamUserStats.SetStat("UNLOCKED_SUPERWEAPONS", m_unlocked_sw);
			SteamUserStats.SetStat("TOTAL ROCKETS_FIRED", m_total_rockets_fired);
			SteamUserStats.SetStat("TOTAL_SUPERWEAPONS_FIRED", m_total_superweapons_fired);

			SteamUserStats.SetStat("PLAYS_USA", m_played_usa);
			SteamUserStats.SetStat("PLAYS_RUSSIA", m_played_russia);
			SteamUserStats.SetStat("PLAYS_EUROPE", m_played_europe);	
			SteamUserStats.SetStat("PLAYS_CHINA", m_played_china);	
			SteamUserStats.SetStat("PLAYS_BRAZIL", m_played_brazil);	
			SteamUserStats.SetStat("PLAYS_SOUTH_AFRICA", m_played_south_africa);	
			SteamUserStats.SetStat("PLAYS_ISRAEL", m_played_israel);	
			SteamUserStats.SetStat("PLAYS_IRAN", m_played_iran);	
			SteamUserStats.SetStat("PLAYS_INDIA", m_played_india);	
			SteamUserStats.SetStat("PLAYS_NORTH_KOREA", m_played_north_korea);	
			SteamUserStats.SetStat("PLAYS_AUSTRALIA", m_played_australia);	
			SteamUserStats.SetStat("PLAYS_KASACHSTAN", m_played_kasachstan);	

			// Update the data to the servers
			bool bSuccess = SteamUserStats.StoreStats();
			
			// If this failed, we never sent anything to the server, try
			// again later.
			m_bStoreStats = !bSuccess;
		}
	}

	/// <summary>
	/// m_bAchieved is set before the Steam call, so the entry counts as achieved in this session
	/// whatever Steam returns.
	/// </summary>
	void UnlockAchievement(Achievement_t achievement)
	{
		if (!UseAchievements)
			return;

		// Setting this on the shared array entry is what stops CheckForUnlockAchievement from
		// sending the same achievement again.
		achievement.m_bAchieved = true;
		
		// mark it down
		SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
		
		// Store stats end of frame
		m_bStoreStats = true;
	}

	/// <summary>
	/// StoreStats failures with k_EResultInvalidParam are routed here by OnUserStatsStored.
	/// </summary>
	void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
	}

	//-----------------------------------------------------------------------------
	// Purpose: Our stats data was stored!
	//-----------------------------------------------------------------------------
	void OnUserStatsStored(UserStatsStored_t pCallback)
	{
		// UseAchievements gates this handler too, so store results are not logged while it is
		// false.
		if (!UseAchievements)
			return;

		// we may get callbacks for other games' stats arriving, ignore them

		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			// Only a store result for this app reaches this branch; the result code then picks
			// success, invalid parameter or a logged failure.
			if (EResult.k_EResultOK == pCallback.m_eResult)
			{
				Debug.Log("StoreStats - success");
			}
			else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
			{
				// One or more stats we set broke a constraint. They've been reverted,
				// and we should re-iterate the values now to keep in sync.
				Debug.Log("StoreStats - some failed to validate");
				// Fake up a callback here so that we re-load the values.
				UserStatsReceived_t callback = new UserStatsReceived_t();
				// The built callback carries an OK result and this app's id, matching what Steam
				// would send for this game's received stats.
				callback.m_eResult = EResult.k_EResultOK;
				callback.m_nGameID = (ulong)m_GameID;
				OnUserStatsReceived(callback);
			}
			else
			{
				// Other results are only logged; m_bStoreStats was already cleared by a successful
				// StoreStats call, so no retry follows from here.
				Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
			}
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: An achievement was stored
	//-----------------------------------------------------------------------------
	void OnAchievementStored(UserAchievementStored_t pCallback)
	{
		// Like the stats handler, this answers only for this app's id and is silent while
		// UseAchievements is false.
		if (!UseAchievements)
			return;

		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			// A zero maximum progress marks a full unlock; a nonzero one reports progress toward
			// an achievement, logged with its current and maximum values.
			if (0 == pCallback.m_nMaxProgress)
			{
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
			}
			else
			{
				Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
			}
		}
	}

	//-----------------------------------------------------------------------------
	// Achievement information.
	public class Achievement_t
	{
		/// <summary>
		/// Must equal the entry's index in m_Achievements, and its name is the API name sent to
		/// Steam.
		/// </summary>
		public Achievement m_eAchievementID;
		/// <summary>
		/// The display name shown for the achievement; the Steam calls in this class do not read
		/// it.
		/// </summary>
		public string m_strName;
		public string m_strDescription;
		/// <summary>
		/// Starts false on every run and lives only in memory; UnlockAchievement sets it and
		/// CheckForUnlockAchievement reads it.
		/// </summary>
		public bool m_bAchieved;
		
		/// <summary>
		/// Creates an Achievement. You must also mirror the data provided here in https://partner.steamgames.com/apps/achievements/yourappid
		/// </summary>
		/// <param name="achievementID">The "API Name Progress Stat" used to uniquely identify the achievement.</param>
		/// <param name="name">The "Display Name" that will be shown to players in game and on the Steam Community.</param>
		/// <param name="desc">The "Description" that will be shown to players in game and on the Steam Community.</param>
		public Achievement_t(Achievement achievementID, string name, string desc)
		{
			m_eAchievementID = achievementID;
			m_strName = name;
			m_strDescription = desc;
			m_bAchieved = false;
		}
	}
}
