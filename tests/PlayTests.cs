/*
 * Plays short games started through TestWorld.Start and drives nations, the human player and the
 * computer planners directly, then checks states, hit points, rocket flights and the log. Most
 * tests supply rockets with Give, make NationModel requests with a null first argument, and wait a
 * flight, build or intercept time plus a small margin so that the effect has landed. The last test
 * uses the NAP button and a save and load to check that a pending pact request survives, and that
 * the NAP debug text then lists both pacts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Models;
using FirstStrike.Player;
using Xunit;
using static TestWorld;
using A = Models.UsedAlliances.AllianceName;
using Mode = Subcommandante.CommandMode;

/// <summary>Playing: the planners' turns, the player's requests, rockets and the decision map.</summary>
public class PlayTests
{
	[Fact]
	public void ComputerTurnsBuildLaunchAndHitAndTheDecisionMapCounts()
	{
		Host host = Start("USA Russia China");
		GameModel game = Shell.Instance.Game;
		var counts = new List<int>();
		// Collects each change in Russia's rocket count in order, so the sequence 1, 2, 3, 2 shows
		// three builds and one launch.
		game.View.GetAlliance(A.Russia).DME.NumOfWeaponsChangedEvent += (s, e) => counts.Add(e.NumWeapons);
		// After one turn period plus 0.1 s, Russia's planner has chosen Arm and its nation is
		// building, while the human's USA stays idle.
		host.Wait(GameModel.TURN_PERIOD + 0.1f);
		Assert.Equal(Mode.Arm, game.View.GetAlliance(A.Russia).GetPlayer().GetCommandMode());
		Assert.Equal(NationState.States.building, Nation("Russia").CurrentState);
		Assert.Equal(NationState.States.idle, Nation("USA").CurrentState);

		host.Wait(20f);
		// Built up to three, then fired.
		Assert.Equal(new[] { 1, 2, 3, 2 }, counts.Take(4));
		Assert.True(TestWorld.Logged("Attack warning for"));
		Assert.True(TestWorld.Logged(" is hit by Cruise from "));
		AllianceModel russia = game.View.GetAlliance(A.Russia);
		// After the launches, the decision map's total must equal the sum of the alliance's
		// arsenals.
		Assert.Equal(russia.Nations.Sum(n => n.Arsenal.NumWeaponsTotal), russia.DME.NumRocketsTotal);
	}

	[Fact]
	public void ThePlayersLaunchLeavesWarnsAndLandsARocketlessNationRefusesAndAnExpansionTakesOver()
	{
		Host host = Start("USA Brasil");
		GameModel game = Shell.Instance.Game;
		HumanPlayer human = (HumanPlayer)game.GetPlayerAlliance().GetPlayer();
		PlayerView view = Object.FindObjectOfType<PlayerView>();
		NationModel usa = Nation("USA"), brasil = Nation("Brasil");
		// USA holds no rocket yet, so the launch request is refused.
		Assert.False(human.RequestRocketLaunch(usa, brasil.Position, brasil));

		// The human expands from Canada to Argentina. By the end of the test, Argentina has joined
		// USA's alliance and left Brasil's.
		human.ExpandTo(Nation("Canada"), Nation("Argentina"));
		// Tapping USA selects it, so BuildCruise builds there; one build time plus 0.2 s finishes
		// one Cruise.
		view.HandleTap(usa, usa.Position);
		view.SetCommand(PlayerView.Command.BuildCruise);
		host.Wait(NationArsenal.BUILD_TIME[0] + 0.2f);
		Assert.Equal(1, usa.Arsenal.NumWeaponsOfType(Weapon.WeaponType.Cruise));

		view.SetCommand(PlayerView.Command.Attack);
		view.HandleTap(brasil, brasil.Position);
		// The attack tap launches the only rocket, so exactly one rocket targets Brasil and USA's
		// arsenal is empty.
		Weapon rocket = AI.RocketMap.Instance.RocketsTargeting(brasil).Single();
		Assert.Same(usa, rocket.LaunchNation);
		Assert.Equal(0, usa.Arsenal.NumWeaponsTotal);
		Assert.True(TestWorld.Logged("Attack warning for Brasil: Cruise from USA flies at Brasil"));
		host.Wait(1f);
		// One second after launch, the rocket is expected beyond 1.05 globe radii.
		Assert.True(rocket.transform.position.magnitude > Scene.GlobeRadius * 1.05f);

		host.Wait(Weapon.FLIGHT_TIME[0]);
		// After the flight time, Brasil has lost one hit point and the rocket is out of the
		// in-flight list.
		Assert.Equal(NationModel.MAX_HIT_POINTS - 1, brasil.HitPoints);
		Assert.DoesNotContain(rocket, AI.RocketMap.Instance.InFlight);
		Assert.Same(usa.Alliance, Nation("Argentina").Alliance);
		Assert.DoesNotContain(Nation("Argentina"), game.View.GetAlliance(A.Brasil).Nations);
	}

	/// <summary>The planner's rule, one case each: disarm, arm.</summary>
	[Theory]
	[InlineData("quiet", Mode.Arm)]
	[InlineData("full of old rockets, at peace", Mode.Disarm)]
	public void ThePlannerTakesTheFirstRuleThatApplies(string situation, Mode expected)
	{
		Start("USA Russia");
		GameModel game = Shell.Instance.Game;
		AllianceModel russia = game.View.GetAlliance(A.Russia);
		Subcommandante planner = russia.GetPlayer().AI;
		// The quiet case gives Russia one rocket. The other case fills its arsenal, raises MISSILE
		// twice and makes a pact with the human alliance.
		switch (situation)
		{
			case "quiet": Give(Nation("Russia"), 1); break;
			default:
				Give(Nation("Russia"), NationArsenal.ROCKET_CAPACITY);
				russia.GetTechTree().UpdateResearch(AI.TechTree.Branches.MISSILE);
				russia.GetTechTree().UpdateResearch(AI.TechTree.Branches.MISSILE);
				NAP.NAPManager2.Instance.MakePact(russia, game.GetPlayerAlliance());
				break;
		}
		// A single Act call runs the planner once, so its chosen mode can be read right
		// afterwards.
		planner.Act();
		Assert.Equal(expected, planner.GetCommandMode());
		Assert.Equal(expected == Mode.Attack, AI.RocketMap.Instance.InFlight.Any(w => w != null && w.LaunchNation == Nation("Russia")));
	}

	[Fact]
	public void HitsBurnAndDestroyInterceptorsCatchAndTheLastAllianceStandingEndsTheGame()
	{
		Host host = Start("USA Russia");
		GameModel game = Shell.Instance.Game;
		NationModel usa = Nation("USA"), russia = Nation("Russia"), ukraine = Nation("Ukraine");
		Give(usa, 1, Weapon.WeaponType.IRBM);
		Give(russia, 1);
		// Taking apart the one Cruise, when an interceptor takes it: the nation must not stay disarming.
		Assert.True(russia.RequestDebuild(null, Weapon.WeaponType.Cruise));
		Assert.True(usa.RequestRocketLaunch(null, russia.Position, russia));
		russia.RequestInterceptorLaunch(null, AI.RocketMap.Instance.RocketsTargeting(russia).Single());
		// One frame later Russia must be idle again.
		host.Frame();
		Assert.Equal(NationState.States.idle, russia.CurrentState);
		// After the intercept time plus 0.2 s, Russia is untouched and the interception is logged.
		host.Wait(Weapon.INTERCEPT_TIME + 0.2f);
		Assert.Equal(NationModel.MAX_HIT_POINTS, russia.HitPoints);
		Assert.True(TestWorld.Logged("USA's IRBM is intercepted"));

		// A Cruise hit sets Russia burning and takes one hit point, and the burning nation refuses
		// to expand.
		russia.Hit(Weapon.WeaponType.Cruise, usa.Alliance);
		Assert.Equal(NationState.States.burning, russia.CurrentState);
		Assert.Equal(NationModel.MAX_HIT_POINTS - 1, russia.HitPoints);
		Assert.False(russia.ExpandTo(null, Nation("Brasil"), 0f));
		// The game stays started after Ukraine is destroyed, and it stops with the IRBM hit on
		// Russia, logging USA as the winner.
		ukraine.Hit(Weapon.WeaponType.ICBM, usa.Alliance);
		Assert.True(ukraine.IsDestroyed);
		Assert.Equal(GameModel.GameStatus.Started, game.Status);
		russia.Hit(Weapon.WeaponType.IRBM, usa.Alliance);
		Assert.Equal(GameModel.GameStatus.Stopped, game.Status);
		Assert.True(TestWorld.Logged("Game over: USA wins"));
	}

	[Fact]
	public void ThePlayersQuickDefendSendsAnInterceptorAtTheRocketFlyingAtTheNation()
	{
		Host host = Start("USA Russia");
		NationModel usa = Nation("USA"), russia = Nation("Russia");
		Give(usa, 1);
		Give(russia, 1, Weapon.WeaponType.IRBM);
		// Russia's IRBM is already flying at USA when the player selects USA and orders
		// QuickDefend. The interceptor catches it within the intercept time, and USA keeps full
		// hit points.
		Assert.True(russia.RequestRocketLaunch(null, usa.Position, usa));
		PlayerView view = Object.FindObjectOfType<PlayerView>();
		view.HandleTap(usa, usa.Position);
		view.SetCommand(PlayerView.Command.QuickDefend);
		host.Wait(Weapon.INTERCEPT_TIME + 0.2f);
		Assert.True(TestWorld.Logged("Russia's IRBM is intercepted"));
		Assert.Equal(NationModel.MAX_HIT_POINTS, usa.HitPoints);
	}

	[Fact]
	public void AHitCountsForTheLaunchingAllianceThoughItsNationChangedSidesInFlight()
	{
		Host host = Start("USA Russia China");
		GameModel game = Shell.Instance.Game;
		NationModel canada = Nation("Canada"), china = Nation("China");
		Give(canada, 1);
		Assert.True(canada.RequestRocketLaunch(null, china.Position, china));
		// Ukraine takes Canada over while Canada's rocket is in flight. Canada ends up in Russia's
		// alliance, yet the hit is logged as coming from USA.
		Assert.True(Nation("Ukraine").ExpandTo(null, canada, 0.99f));
		host.Wait(Weapon.FLIGHT_TIME[0] + 0.2f);
		Assert.Same(game.View.GetAlliance(A.Russia), canada.Alliance);
		Assert.True(TestWorld.Logged("China is hit by Cruise from USA"));
	}

	[Fact]
	public void NationRequestsRefuseWhatTheRulesForbid()
	{
		Start("USA Russia");
		NationModel usa = Nation("USA");
		// At the start: an expansion at strength 0 fails and there is nothing to debuild. Capacity
		// builds succeed but one more is refused, research is then refused, and Brasil refuses a
		// build.
		Assert.False(usa.ExpandTo(null, Nation("Canada"), 0f));
		Assert.False(usa.RequestDebuild(null, Weapon.WeaponType.Cruise));
		for (int i = 0; i < NationArsenal.ROCKET_CAPACITY; i++)
			Assert.True(usa.RequestBuild(null, Weapon.WeaponType.Cruise));
		Assert.False(usa.RequestBuild(null, Weapon.WeaponType.Cruise));
		Assert.False(usa.RequestResearch(null, AI.TechTree.Branches.MISSILE));
		Assert.False(Nation("Brasil").RequestBuild(null, Weapon.WeaponType.Cruise));
	}

	[Fact]
	public void ThePlayersSelectionEndsWithATakeoverAndWithAResetGame()
	{
		Host host = Start("USA Russia");
		PlayerView view = Object.FindObjectOfType<PlayerView>();
		NationModel canada = Nation("Canada");
		view.HandleTap(canada, canada.Position);
		Assert.Same(canada, view.SelectedNation);
		// After the takeover, Canada is still selected, but BuildCruise leaves it idle.
		Assert.True(Nation("Ukraine").ExpandTo(null, canada, 0.99f));
		host.Wait(0.5f);
		view.SetCommand(PlayerView.Command.BuildCruise);
		Assert.Equal(NationState.States.idle, canada.CurrentState);

		view.HandleTap(Nation("USA"), Nation("USA").Position);
		view.SelectFirstStrike();
		// Starting a new game clears the selection and the pending First Strike command.
		host.Execute("start USA China");
		Assert.Null(view.SelectedNation);
		Assert.Equal(PlayerView.Command.None, view.CurrentCommand);
	}

	[Fact]
	public void TheTruceButtonAsksThePlannerAnswersNapDebugListsAndASaveKeepsPactsAndRequests()
	{
		Host host = Start("USA Russia China");
		// ChooseAlliance sets Russia as the pact partner before the click, and one turn period
		// gives Russia's planner time to answer.
		host.Execute("send Do_NewNAP_ ChooseAlliance Russia");
		host.Execute("click Do_NewNAP_");
		host.Wait(GameModel.TURN_PERIOD);
		Assert.True(TestWorld.Logged("Russia accepts the pact USA asks for"));
		// China's request waits for its turn through a save and a load.
		host.Execute("send Do_NewNAP_ ChooseAlliance China");
		host.Execute("click Do_NewNAP_");
		// The save and load in slot 2 must keep China's request pending. The wait afterwards lets
		// China accept, so the debug text lists both pacts as lower-case name pairs.
		SaveLoad.Save(2, float.NaN);
		SaveLoad.Load(2);
		Assert.Equal(A.China, NAP.NAPManager2.Instance.ListRequests.Single().receiver);
		host.Wait(GameModel.TURN_PERIOD + 1.2f);
		Assert.Equal("usa\nrussia\n\nusa\nchina\n\n", Host.Find("NAPDebug").GetComponent<tk2dTextMesh>().text);
	}
}
