using System;
using UnityEngine;

namespace FirstStrike.Player.SuperWeapon
{
    /// <summary>
    /// The super weapon part of the selection screen: its SuperWeaponButtons (children) choose the two
    /// weapons of PlayerSelection.ChosenWeapons; highlighters[0] and [1] mark the buttons chosen for
    /// slot 0 and slot 1.
    /// </summary>
    public class SuperWeaponScreen : MonoBehaviour
    {
        public GameObject[] highlighters = new GameObject[2];

        /// <summary>
        /// Raised after every choice; each button then shows its state again.
        /// </summary>
        public event Action OnUpdate;

        void Start()
        {
            ShowHighlighters();
        }

        /// <summary>
        /// A weapon chosen already is given up; another goes into the first empty slot, or, with both
        /// full, takes the place of the second. A locked weapon (UnlockManager), unless its button is
        /// enabled for the moment, is refused.
        /// </summary>
        public void OnClick(SuperWeaponTypes type)
        {
            SuperWeaponTypes[] chosen = PlayerSelection.Instance.ChosenWeapons;
            int slot = Array.IndexOf(chosen, type);

            if (slot >= 0)
            {
                chosen[slot] = SuperWeaponTypes.NONE;
            }
            else if (IsChoosable(type))
            {
                slot = Array.IndexOf(chosen, SuperWeaponTypes.NONE);
                chosen[slot >= 0 ? slot : chosen.Length - 1] = type;
            }
            else
            {
                Debug.Log("Super weapon " + type + " is locked");
            }

            ShowHighlighters();

            if (OnUpdate != null)
            {
                OnUpdate();
            }
        }

        /// <summary>
        /// A highlighter shows only while its slot holds a weapon.
        /// </summary>
        private void ShowHighlighters()
        {
            SuperWeaponTypes[] chosen = PlayerSelection.Instance.ChosenWeapons;
            for (int i = 0; i < highlighters.Length; i++)
            {
                highlighters[i].SetActive(chosen[i] != SuperWeaponTypes.NONE);
            }
        }

        private bool IsChoosable(SuperWeaponTypes type)
        {
            if (UnlockManager.Instance.IsSuperWeaponUnlocked(type))
            {
                return true;
            }
            foreach (SuperWeaponButton button in GetComponentsInChildren<SuperWeaponButton>())
            {
                if (button.weaponType == type && button.buttonTempEnabled)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
