/*
 * Holds the player's pre-game choices in one shared instance: their own alliance, the number of
 * computer enemies, hardcore mode, two super-weapon slots and the enemy alliances. The constructor
 * calls Reset, which puts every field back to its unset value. Save writes the five values under
 * fixed keys. Load reads them into the shared instance, rebuilds the UsedAlliances registry from
 * them and restarts the game through the shell.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
using Models;

namespace FirstStrike.Player
{
    // This class represents the current state of the player selection and the that what will be saved in a 
    // save game file.

    public class PlayerSelection : ISaveLoad
    {
        #region Constant
        /// <summary>
        /// Created when the type initializes; the public constructor still allows other instances,
        /// but Instance and Load both use this one.
        /// </summary>
        private static readonly PlayerSelection instance = new PlayerSelection();
        #endregion Constant

        #region Fields
        List<UsedAlliances.AllianceName> _enemyAllianceNameList;

        SuperWeaponTypes[] _chosenSuperWeapons;
        #endregion Fields

        public PlayerSelection()
        {
            Reset();
        }

        public UsedAlliances.AllianceName AllianceName { get; set; }

        public int NumCPUEnemies { get; set; }

        public bool HardcoreMode { get; set; }

        public SuperWeaponTypes[] ChosenWeapons
        {
            get
            {
                return _chosenSuperWeapons;
            }
            set
            {
                _chosenSuperWeapons = value;
            }
        }

        public void AddEnemyAllianceName(UsedAlliances.AllianceName enemyAllianceName)
        {
            _enemyAllianceNameList.Add(enemyAllianceName);
        }

        public void Reset() 
		{ 
			AllianceName = UsedAlliances.AllianceName.NOTSET;
			NumCPUEnemies = 0;
			HardcoreMode = false;
			// Both slots start as NONE, and the array stays at length two until the ChosenWeapons
			// setter or Load replaces it.
			_chosenSuperWeapons = new SuperWeaponTypes[2] { SuperWeaponTypes.NONE, SuperWeaponTypes.NONE};
			// A new list replaces the old one, so a list obtained earlier from
			// EnemyAllianceNameList no longer reflects this selection.
			_enemyAllianceNameList = new List<UsedAlliances.AllianceName>();
        }

        #region Singleton
        /*Explicit static constructor tells the C# compiler not to
         *mark the type as beforefieldinit*/
        static PlayerSelection() { }

        public static PlayerSelection Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion Singleton

        public List<UsedAlliances.AllianceName> EnemyAllianceNameList
        {
            get 
            {
                return _enemyAllianceNameList;
            }
        }

        #region ISaveLoad implementation
        public void Save(SerializationInfo info)
        {
            info.AddValue("AllianceName", AllianceName);
            info.AddValue("NumCPUEnemies", NumCPUEnemies);
			info.AddValue("HardcoreMode", HardcoreMode);
            info.AddValue("_enemyAllianceNameList", _enemyAllianceNameList);
            info.AddValue("_chosenSuperWeapons", _chosenSuperWeapons);
        }

        public object Load(SerializationInfo info)
        {
            Debug.Log("===== Loading PlayerSelection =====");

            // Writes into the shared singleton rather than the instance Load is called on, and
            // returns that singleton.
            PlayerSelection playerSelection = PlayerSelection.Instance;

            playerSelection.Reset();

            // Reading the value as int and unboxing it to the enum only works if the enum's
            // underlying type is int.
            playerSelection.AllianceName = (UsedAlliances.AllianceName)info.GetValue("AllianceName", typeof(int));
            playerSelection.NumCPUEnemies = (int)info.GetValue("NumCPUEnemies", typeof(int));
            playerSelection.HardcoreMode = (bool)info.GetValue("HardcoreMode", typeof(bool));
			playerSelection._enemyAllianceNameList = (List<UsedAlliances.AllianceName>)info.GetValue("_enemyAllianceNameList", typeof(List<UsedAlliances.AllianceName>));
			playerSelection._chosenSuperWeapons = (SuperWeaponTypes[])info.GetValue("_chosenSuperWeapons", typeof(SuperWeaponTypes[]));

			// Clearing the registry first keeps alliances used before the load from lingering; the
			// player's alliance is added first, then the enemies in saved order.
			Models.UsedAlliances.GetInstance().Reset();

            // Apply the alliances
            Models.UsedAlliances.GetInstance().UseAlliance(playerSelection.AllianceName);
            foreach (UsedAlliances.AllianceName enemyAllianceName in playerSelection._enemyAllianceNameList)
            {
                Models.UsedAlliances.GetInstance().UseAlliance(enemyAllianceName);
            }

			Debug.Log("Restarting Game");
			// Runs only after all alliances are applied, so the restarted game sees the loaded
			// set.
			Shell.Instance.Game.StartGame(true);
			Debug.Log("Done");
            Debug.Log("===== Loading PlayerSelection =====");
            return playerSelection;
        }
        #endregion
    }
}
