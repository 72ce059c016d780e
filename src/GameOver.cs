/*
 * Ends and resets a match, as a scene singleton reachable through Instance. Start looks up the
 * player, cities, camera components, globe writers and the shell's menu switcher once, so every
 * other method depends on Start having run. CheckForGameOver and CheckForTrueEnding poll the enemy
 * AIs and, when the condition is met, kill alerts, request player clean-up and start a menu
 * animation. PlayerWon, PlayerLost and PlayerTrueEnd each freeze play through EndGame, send
 * analytics and start the matching end screen. SoftReset restarts with the same alliance and enemy
 * setup, while HardReset stops the game and clears the player role from every AI.
 */
using UnityEngine;
using System;
using AI;

public class GameOver : MonoBehaviour {
	/// <summary>
	/// Set in Awake, which runs before any Start, so other components can reach Instance in their
	/// own Start; a second GameOver in the scene would overwrite it.
	/// </summary>
	private static GameOver		_instance = null;

	private Menuswitcher		menuswitcher			= null;
	private Player				player					= null;
	private citymanager			citymanager				= null;
	private TBOrbitMod			camorbit				= null;
	private NationRotations		rotater					= null;
	private UnlockManager		unlockManager			= null;
	private GameObject			spheremother			= null;
	private radialmaster		radialmast				= null;
	private WriteFogAlpha		fogwriter				= null;
	private WriteTextureColor	texwriter				= null;
	/// <summary>
	/// Keeps CheckForTrueEnding from starting its animation more than once; Start and both resets
	/// clear it.
	/// </summary>
	private bool				inTrueEnding			= false;


	private void Awake() {
		_instance = this;
	}


	// ================================================================================================
	// Start
	// ------------------------------------------------------------------------------------------------

	private void Start() {
		// GameObject.Find matches by object name and returns null when nothing matches, so
		// GetComponent then throws; these names must match the scene.
		player				= GameObject.Find( "Player1Control" ).GetComponent<Player>();
		menuswitcher		= Shell.Instance.Menuswitcher;
		texwriter			= GameObject.Find( "CoordinatesGlobe" ).GetComponent<WriteTextureColor>();
		fogwriter			= GameObject.Find( "Nations" ).GetComponent<WriteFogAlpha>();
		spheremother		= GameObject.Find( "Explosphereholder" );
		citymanager			= GameObject.Find( "Cities" ).GetComponent<citymanager>();
		camorbit			= GameObject.Find( "Main Camera" ).GetComponent<TBOrbitMod>();
		// The orbit controller and the rotation component sit on the same camera object; EndGame
		// turns one off and the other on.
		rotater				= GameObject.Find( "Main Camera" ).GetComponent<NationRotations>();
		radialmast			= Shell.Instance.Radialmaster;
		unlockManager		= UnlockManager.Instance;
		inTrueEnding		= false;
	}


	// ================================================================================================
	// CheckForGameOver
	// ------------------------------------------------------------------------------------------------

	public void CheckForGameOver() {
		bool earlyExit			= false;

		// The loop reads every enemy without breaking, but only whether any enemy alliance still
		// lists a nation matters. An empty enemy list leaves earlyExit false, so the game ends at
		// once.
		foreach( AIWrapper ai in AIGame.Instance.EnemyAIs ) {
			if( ai.SC.DME.Alliance.Nations.Count > 0 ) { earlyExit = true; }
		}

		if( !earlyExit ) {
			menuswitcher.KillAlerts();
			player.CleanUpRequest();
			StartCoroutine( menuswitcher.EndAnimation(true) );
		}
	}


	// ================================================================================================
	// CheckForTrueEnding
	// ------------------------------------------------------------------------------------------------

	public void CheckForTrueEnding() {
		// Without this flag, each further call during the animation would start another
		// TrueWinAnimation coroutine.
		if( !inTrueEnding ) {
			bool canExit			= false;
	
			// Stops at the first enemy whose rocket total is above zero; the true ending begins
			// only when every enemy's total is zero or less, which is also the case for an empty
			// enemy list.
			foreach( AIWrapper ai in AIGame.Instance.EnemyAIs ) {
				if( ai.SC.DME.NumRocketsTotal > 0 ) {
					canExit			= true;
					break;
				}
			}
	
			if( !canExit ) {
				inTrueEnding		= true;
				menuswitcher.KillAlerts();
				player.CleanUpRequest();
				StartCoroutine( menuswitcher.TrueWinAnimation() );
			}
		}
	}


	// ================================================================================================
	// Player Won / Player Lost
	// ------------------------------------------------------------------------------------------------

	public void PlayerLost() {
		// EndGame(false) counts the game as played and lost in both the stored stats and the
		// unlock counters, before the analytics events and the screen update.
		EndGame( false );

		CydaNix.AnalyticsCommon.logEvent( "Game:Over:Lost" );
		CydaNix.AnalyticsCommon.GUAEventHit( CydaNix.AnalyticsCommon.GUA_EV_GAME_OVER_LOST );
		StartCoroutine( menuswitcher.UpdateGameOverScreen( false ) );
	}
	

	public void PlayerWon() {
		EndGame( true );

		CydaNix.AnalyticsCommon.logEvent( "Game:Over:Won" );
		CydaNix.AnalyticsCommon.GUAEventHit( CydaNix.AnalyticsCommon.GUA_EV_GAME_OVER_WON );
		StartCoroutine( menuswitcher.UpdateGameOverScreen( true ) );
	}

	/// <summary>
	/// Uses the parameterless EndGame, so the timed analytics event stays open and neither
	/// gamesPlayed nor any per-alliance counter is incremented.
	/// </summary>
	public void PlayerTrueEnd() {
		EndGame();							// don't store player prefs for this end
		unlockManager.SaveState();			// do store the unlocks though

		CydaNix.AnalyticsCommon.logEvent( "Game:Over:TrueEnding" );
		CydaNix.AnalyticsCommon.GUAEventHit( CydaNix.AnalyticsCommon.GUA_EV_GAME_OVER_TRUE_ENDING );
		StartCoroutine( menuswitcher.UpdateTrueEndScreen() );
	}

	
	// ================================================================================================
	// EndGame
	// ------------------------------------------------------------------------------------------------

	private void EndGame() {
		// Hands the camera from orbit control to idle rotation, pauses the player, then stops the
		// AI game. HardReset also calls this, so the scene is frozen before its resets run.
		rotater.enabled		= true;
		rotater.idlerotate	= true;
		camorbit.enabled	= false;
		player.SetPause( true );

		AIGame.Instance.StopGame();
	}

	public void EndGame( bool playerHasWon ) {
		EndGame();
		// Only the won and lost paths reach this; it closes the timed event and updates both
		// persistent counter sets.
		CydaNix.AnalyticsCommon.endTimedEvent( "Game:Start" );

		UpdatePlayerPrefsCommon( playerHasWon );
		UpdateUnlockManager( playerHasWon );
	}



	// ================================================================================================
	// SoftReset / HardReset
	// ------------------------------------------------------------------------------------------------

	public void SoftReset() {
		// Follows the same steps as HardReset but passes true to each Reset, and skips EndGame,
		// the HUD reset, the IsPlayer clearing and Alliance.Clean.
		player.SetPause( true );
		player.Reset( true );
		citymanager.Reset( true );
		texwriter.Reset();
		fogwriter.Reset();
		menuswitcher.KillAlerts();
		StartCoroutine( menuswitcher.CoroutineKiller() );

		foreach( Nation nat in AIGame.Instance.AllNations ) { 
			nat.Reset( true );
		}

		// Unity's Destroy takes effect at the end of the frame, so destroying children while
		// iterating the transform does not skip any of them.
		foreach( Transform child in spheremother.transform ) {
			GameObject.Destroy( child.gameObject );
		}
		DecisionMap.Instance.Reset( true );

		inTrueEnding						= false;

		// An AI stays active only if it belongs to the player's alliance or is in EnemyAIs; all
		// others are disabled before ResetForRestart runs.
		foreach( AIWrapper ai in AIGame.Instance.AllAIs ) {
			if( ai.allianceName != player.AssignedAI.AssignedAllianceName ) {
				if( !AIGame.Instance.EnemyAIs.Contains( ai ) ) {
					ai.DisableForThisGame();
				}
			}
		}

		// Nations are initialised only after the AI game, decision map and rocket map have been
		// reset.
		AIGame.Instance.ResetForRestart();
		DecisionMap.Instance.Reset( true );
		RocketMap.Instance.Reset();

		foreach( Nation nat in AIGame.Instance.AllNations ) { 				// now we are done, clear up survivors
			nat.Init();
		}


	}


	/// <summary>
	/// EndGame runs first, so the camera switches to idle rotation and the AIs stop before any
	/// state is reset.
	/// </summary>
	public void HardReset() {
		EndGame();
		player.SetPause( true );
		player.Reset( false );
		citymanager.Reset( false );
		texwriter.Reset();
		fogwriter.Reset();
		menuswitcher.KillAlerts();
		StartCoroutine( menuswitcher.CoroutineKiller() );

		foreach( Nation nat in AIGame.Instance.AllNations ) { 
			nat.Reset( false );
		}
		
		foreach( Transform child in spheremother.transform ) {
			GameObject.Destroy( child.gameObject );
		}
		DecisionMap.Instance.Reset( false );
		RocketMap.Instance.Reset();
		// The HUD is found by name on each call instead of being cached in Start.
		GameObject.Find( "HUD" ).GetComponent<HUD>().Reset();

		inTrueEnding						= false;

		// After this loop no AI is marked as the player, which SoftReset never does;
		// Alliance.Clean then runs last.
		foreach( AIWrapper ai in AIGame.Instance.AllAIs ) {
			ai.IsPlayer						= false;
		}
		Alliance.Clean();
	}



	// ================================================================================================
	// UpdatePlayerPrefsCommon / UpdateUnlockManager
	// ------------------------------------------------------------------------------------------------

	private void UpdatePlayerPrefsCommon( bool playerHasWon ) {
		// Each finished game increments gamesPlayed and exactly one of gamesWon or gamesLost, with
		// absent keys read as 0. For example, stored values of 4 played and 1 won become 5 and 2
		// after a win.
		int numPlayed			= CydaNix.PlayerPrefsCommon.GetInt( "gamesPlayed", 0 );
		CydaNix.PlayerPrefsCommon.SetInt( "gamesPlayed", ++numPlayed ); 

		if( playerHasWon ) {
			int numWon			= CydaNix.PlayerPrefsCommon.GetInt( "gamesWon", 0 );
			CydaNix.PlayerPrefsCommon.SetInt( "gamesWon", ++numWon );

		} else {
			int numLost			= CydaNix.PlayerPrefsCommon.GetInt( "gamesLost", 0 );
			CydaNix.PlayerPrefsCommon.SetInt( "gamesLost", ++numLost );
		}
	}

	/// <summary>
	/// The whole update is skipped when UnlockManager.Instance was null at Start. An alliance with
	/// no case here changes no counter, but SaveState still runs.
	/// </summary>
	private void UpdateUnlockManager( bool playerHasWon ) {
		if( unlockManager != null ) {
			switch( player.AssignedAI.AssignedAllianceName ) {
				case Alliance.Name.USA:				{	++unlockManager.playedUSA;				break; }
				case Alliance.Name.WesternEurope:	{	++unlockManager.playedWE;				break; }
				case Alliance.Name.NorthKorea:		{	++unlockManager.playedNK;				break; }
				case Alliance.Name.Russia:			{	++unlockManager.playedRussia;			break; }
				case Alliance.Name.IndiaPakistan:	{	++unlockManager.playedIP;				break; }
				case Alliance.Name.Israel:			{	++unlockManager.playedIsrael;			break; }
				case Alliance.Name.Brasil:			{	++unlockManager.playedBrazil;			break; }
				case Alliance.Name.SouthAfrica:		{	++unlockManager.playedSA;				break; }
				case Alliance.Name.Australia:		{	++unlockManager.playedAustralia;		break; }
				case Alliance.Name.China:			{	++unlockManager.playedChina;			break; }
				case Alliance.Name.Iran:			{	++unlockManager.playedIran;				break; }
			}

			// A win increments both the played and the won counter of the same alliance.
			if( playerHasWon ) {
				switch( player.AssignedAI.AssignedAllianceName ) {
					case Alliance.Name.USA:				{	++unlockManager.wonUSA;				break; }
					case Alliance.Name.WesternEurope:	{	++unlockManager.wonWE;				break; }
					case Alliance.Name.NorthKorea:		{	++unlockManager.wonNK;				break; }
					case Alliance.Name.Russia:			{	++unlockManager.wonRussia;			break; }
					case Alliance.Name.IndiaPakistan:	{	++unlockManager.wonIP;				break; }
					case Alliance.Name.Israel:			{	++unlockManager.wonIsrael;			break; }
					case Alliance.Name.Brasil:			{	++unlockManager.wonBrazil;			break; }
					case Alliance.Name.SouthAfrica:		{	++unlockManager.wonSA;				break; }
					case Alliance.Name.Australia:		{	++unlockManager.wonAustralia;		break; }
					case Alliance.Name.China:			{	++unlockManager.wonChina;			break; }
					case Alliance.Name.Iran:			{	++unlockManager.wonIran;			break; }
				}
			}

			unlockManager.SaveState();
		}
	}



	// ================================================================================================
	// Accessors
	// ------------------------------------------------------------------------------------------------

	public static GameOver Instance {
		get { return _instance; }
	}
}
