/*
 * Shared base for human and computer players: each holds one alliance, a Subcommandante created in
 * the constructor, and a weapon-display flag. InitWithAlliance stores the alliance and passes it
 * on to the Subcommandante. Attack warnings go to that AI, and the decision map entry and command
 * mode are read from it.
 */
using System;
using FirstStrike.AI;
using Models;

namespace FirstStrike.Player 
{
	// Abstract base class
	public abstract class NPlayer: IPlayer
	{
		#region Fields
		// The alliance to which this player belongs
		protected AllianceModel _alliance;

        protected Subcommandante ai;

		protected bool _isWeaponDisplayUnlocked;
		#endregion

		public NPlayer()
		{
			ai = new Subcommandante();
		}

        #region Virtual functions
		public virtual void InitWithAlliance(Models.AllianceModel alliance)
		{
			// Only one assignment is allowed; Reset clears the alliance so it can be set again.
			// The Alliance setter bypasses this check and does not inform the AI.
			if (_alliance != null) {
				throw new Exception ("You are trying to asssign alliance " + alliance.Name + " to NPlayer, but it has already an assigned alliance");			
			}
			_alliance = alliance;
			ai.InitWithAlliance(_alliance);
		}

        public abstract bool IsHuman { get; }

        public virtual void SetUpGameModelHandlers() { }

        public virtual void TearDown() { }

        public virtual void Reset()
        {
            // Clears only the alliance; the AI and the weapon-display flag keep their state.
            _alliance = null;
        }

        public virtual void Act() { }

        public virtual void ReportFirstStrikeFrom(AllianceModel alliance) { }
        #endregion

		#region IPlayer implementation
		public virtual void ReportAttackWarning(NationModel targetNation, Weapon weapon)
		{
			ai.ReportAttackWarning(targetNation, weapon);
		}
        #region Property Implementation
        public AllianceModel Alliance 
		{
			get
			{
				return _alliance;
			}
			set
			{ 
				_alliance = value;
			}
		}

        public DecisionMapEntry DME
        {
            get
            {
                return ai.DME;
            }
        }

        public Subcommandante.CommandMode GetCommandMode()
        {
            return ai.GetCommandMode();
        }
        #endregion

        public void GlobalUnlockWeaponDisplay()
		{
			_isWeaponDisplayUnlocked = true;
		}

		public bool IsWeaponDisplayUnlocked
		{
			get
			{
				return _isWeaponDisplayUnlocked;
			}
		}

        public Subcommandante AI
        {
            get { return ai; }
            set { ai = value; }
        }
        #endregion
    }
}
