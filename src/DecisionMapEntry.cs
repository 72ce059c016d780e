using System;
using Models;

/// <summary>
/// What the decision map knows of one alliance: its rockets. Raises
/// NumOfWeaponsChangedEvent when the alliance's rocket count changes.
/// </summary>
public class DecisionMapEntry {

	private UsedAlliances.AllianceName allianceName;
	private int numRocketsTotal;

	public event EventHandler<AI.NumOfWeaponsChangedArgs> NumOfWeaponsChangedEvent;

	public DecisionMapEntry(UsedAlliances.AllianceName allianceName) {
		this.allianceName = allianceName;
	}

	public UsedAlliances.AllianceName AllianceName {
		get { return allianceName; }
	}

	public int NumRocketsTotal {
		get { return numRocketsTotal; }
	}

	/// <summary>
	/// Takes the count; true when it changed (the event is raised then).
	/// </summary>
	public bool SetCounts(int rockets) {
		if (rockets == numRocketsTotal) {
			return false;
		}
		numRocketsTotal = rockets;
		if (NumOfWeaponsChangedEvent != null) {
			AI.NumOfWeaponsChangedArgs args = new AI.NumOfWeaponsChangedArgs();
			args.NumWeapons = rockets;
			NumOfWeaponsChangedEvent(this, args);
		}
		return true;
	}
}
