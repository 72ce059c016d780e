/*
 * Static lists hold expansion progress between an attacker and a target name and each alliance's
 * superweapon types with its human flag; SaveLoadUtil.BeforeLoadCleanUp clears both lists.
 */
using System.Collections.Generic;
using AllianceName = Models.UsedAlliances.AllianceName;


public class SaveLoadMetaInfo{
	public static List<ExpansionInfo> expansions = new List<ExpansionInfo>();
	public static List<SWMMInfo> swmms = new List<SWMMInfo>();
	
	public class ExpansionInfo{
		public string attacker;
		public string target;
		public float progress;
		
		public ExpansionInfo(string a,string t, float p){
			attacker = a;
			target = t;
			progress = p;
		}
	}

	public class SWMMInfo{
		public AllianceName alliance;
		public bool isHuman;
		public SuperWeaponTypes[] swts;
	}
}
