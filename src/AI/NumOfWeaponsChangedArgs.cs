/*
 * Event data that DecisionMapEntry.SetCounts raises, carrying an alliance's new rocket total.
 */
using System;

namespace AI
{
	public class NumOfWeaponsChangedArgs : EventArgs
	{
		public int NumWeapons { get; set; }
	}
}
