/*
 * Computer-controlled player: it keeps the shared alliance setup from the base class and hands
 * turns, game-model handlers, teardown and first-strike reports to its Subcommandante. Saving
 * writes only the weapon-display flag and that AI; Load builds a player from them and leaves its
 * alliance unset, so the alliance must be assigned again.
 */
using System.Runtime.Serialization;
using FirstStrike.AI;

namespace FirstStrike.Player
{
	// Concrete class
	public class AIPlayer : NPlayer, ISaveLoad
	{
		#region implemented abstract members of NPlayer
		public override void InitWithAlliance(Models.AllianceModel alliance)
		{
			base.InitWithAlliance(alliance);
		}

		public override void SetUpGameModelHandlers ()
		{
			base.SetUpGameModelHandlers ();
			ai.SetUpGameModelHandlers ();
		}

		public override void TearDown()
		{
			base.TearDown ();
			ai.TearDown();
		}

		public override void Act() 
		{
			ai.Act();
		}

		public override void ReportFirstStrikeFrom(Models.AllianceModel alliance)
		{
			ai.ReportFirstStrikeFrom(alliance);
		}
		#endregion

		#region implemented abstract members of NPlayer
		public override bool IsHuman { 
			get { 
				return false;
			}
		}
		#endregion

		#region ISaveLoad implementation
		public object Load(SerializationInfo info)
		{
			// Load ignores the instance it is called on and returns a new one, whose
			// constructor-made Subcommandante is then replaced by the saved one.
			AIPlayer aiPlayer = new AIPlayer();

			aiPlayer._isWeaponDisplayUnlocked = (bool)info.GetValue("_isWeaponDisplayUnlocked", typeof(bool));

			aiPlayer.ai = (Subcommandante)info.GetValue("ai", typeof(Subcommandante));

			return aiPlayer;
		}
		public void Save(SerializationInfo info) 
		{
			info.AddValue("_isWeaponDisplayUnlocked", _isWeaponDisplayUnlocked);
			info.AddValue("ai", ai);
		}
		#endregion
	}
}
