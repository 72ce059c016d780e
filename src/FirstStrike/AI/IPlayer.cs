using Models;

namespace FirstStrike.AI
{
	/// <summary>
	/// A side of the game: the human or a computer player, each with its planner.
	/// </summary>
	public interface IPlayer
	{
		void InitWithAlliance(AllianceModel alliance);
		bool IsHuman { get; }
		void SetUpGameModelHandlers();
		void TearDown();
		void Reset();
		/// <summary>
		/// The player's turn, given by the game model every turn period.
		/// </summary>
		void Act();
		void ReportFirstStrikeFrom(AllianceModel alliance);
		void ReportAttackWarning(NationModel targetNation, Weapon weapon);
		AllianceModel Alliance { get; set; }
		DecisionMapEntry DME { get; }
		Subcommandante.CommandMode GetCommandMode();
		Subcommandante AI { get; set; }
		bool IsWeaponDisplayUnlocked { get; }
		void GlobalUnlockWeaponDisplay();
	}
}
