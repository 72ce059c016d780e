/*
 * Keeps one ServerManager component alive across scene loads as a singleton. It also holds the
 * server address pieces, error texts and user-data events, and converts between UTC DateTime
 * values and Unix-epoch seconds.
 */
using UnityEngine;
using System;
using CydaNix;

public class ServerManager : MonoBehaviour {
	private static ServerManager _instance;
	private const string SECRET = "YOUR_SERVER_SECRET";
	private const string SERVER = "http://anapiurl.";
	private const string API_PLAYER = "player/";
	private const string API_HIGHSCORE = "highscore/";

	private const float SERVER_TIMEOUT = 40f;

	// Errors
	private const string TEXT_ERROR_TITLE = "SERVER ERROR";
	private const string TEXT_ERROR_TEXT = "There seems to be a problem with your username. If it persists, please reregister.";
	private const string TEXT_ERROR_BTN_TRY_LATER = "Try Later";
	private const string TEXT_ERROR_BTN_TRY_REREGISTER = "Reregister";

	public event EventHandler UserDataUpdated;
	public event EventHandler UserDataUpdateFailed;
	public event EventHandler UserCreated;
	public event EventHandler UserCreationFailed;

	/// <summary>
	/// Only the first instance is stored and kept across scene loads; a later one is destroyed.
	/// </summary>
	void Awake() {
		if (_instance == null) {
			_instance = this;
		} else if (_instance != this) {
			// Destroy(this) removes only this duplicate component, not its GameObject, and the
			// return keeps the duplicate from being marked to survive scene loads.
			Destroy(this);
			return;
		}
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Null until the first ServerManager has run Awake.
	/// </summary>
	public static ServerManager Instance {
		get {
			return _instance;
		}
	}

	/// <summary>
	/// Kind Utc matches DateTime.UtcNow, so the subtraction below compares like with like.
	/// </summary>
	static readonly DateTime UnixEpoch =
			new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);

	/// <summary>
	/// Returns fractional seconds, so a moment 1.5 seconds after the epoch gives 1.5.
	/// </summary>
	public static double GetCurrentUnixTimestampSeconds() {
		return (DateTime.UtcNow - UnixEpoch).TotalSeconds;
	}
	public static DateTime DateTimeFromUnixTimestampSeconds(double seconds)
	{
		// Inverse of the method above: 86400 gives the epoch plus one day, still of Kind Utc.
		return UnixEpoch.AddSeconds(seconds);
	}
}
