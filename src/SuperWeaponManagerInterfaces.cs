/// <summary>
/// The observed side of the super weapon manager: SuperWeaponManagerModel is the subject its view
/// watches.
/// </summary>
public interface ISubject {
}

/// <summary>
/// The watching side: SuperWeaponManagerView is handed to the model through SetView.
/// </summary>
public interface IObserver {
}

/// <summary>
/// What SuperWeaponManagerModel asks of its view: the per-slot timers and the HUD buttons of the two
/// slots.
/// </summary>
public interface ISuperWeaponManagerView {
	void StartCoroutineKiller();
	void RushProgressForSlot(int slot);
	void StartProgressDelayForSlot(int slot, float startWith = 0);
	void LockHudButton(int slot);
	void DisableHudButton(int slot);
	void UnlockHudButton(int slot);
	void ShowHudProgressbar(int slot, float totalTime, float startWith = 0);
	void SetHudButtonStatusLabel(int slot, string labelText);
	bool IsHudButtonEnabledForSlot(int slot);
	void EnableHudButtonForSlot(int slot);
	void PreventControllerFromOverrideForSlot(int slot);
}
