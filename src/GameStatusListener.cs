/// <summary>
/// Receives the game status as GameModel reports it; every handler does nothing unless the listener
/// overrides it.
/// </summary>
public interface GameStatusListener
{
	void HandleGameStateInit() { }
	void HandleGameStateStarted() { }
	void HandleGameStatePaused() { }
	void HandleGameStateResumed() { }
	void HandleGameStateStopped() { }
	void HandleGameStateReset() { }
	void HandleGameStateLoaded() { }
}
