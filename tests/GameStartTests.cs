/*
 * Drives whole games through the host's text commands (click, swipe, send, start, wait) and checks
 * what a new game sets up: the player selection, one player object per alliance, the nations
 * joined to each alliance, the HUD status lines and the game status through pause, resume and
 * reset. A second test wins a game with a rocket still flying and starts another to see that
 * nothing carries over. A third follows the main menu's logo and intro rockets as a game starts,
 * the menu returns and a saved game is loaded. Each test begins from a freshly opened world.
 */
using System.Linq;
using UnityEngine;
using Models;
using FirstStrike.AI;
using FirstStrike.Player;
using Xunit;
using static TestWorld;
using A = Models.UsedAlliances.AllianceName;

/// <summary>A new game: the selection, the players, the HUD and the game status.</summary>
public class GameStartTests
{
	[Fact]
	public void TheMenusStartAGameOnePlayerAnAllianceAndTheStatusReachesListeners()
	{
		// Open resets the world and runs the first frame, so the non-aggression pact status line
		// is still empty here and only fills once a game starts.
		Host host = TestWorld.Open();
		InputManager input = Object.FindObjectOfType<InputManager>();
		tk2dTextMesh napStatus = Host.Find("Do_NewNAP_/Status").GetComponent<tk2dTextMesh>();
		Assert.Equal(string.Empty, napStatus.text);

		host.Execute("click NewGame");
		Assert.Equal(Menuswitcher.MainMenus.Select_1d, Shell.Instance.Menuswitcher.currentMenu);
		// After the swipe, the two AddEnemy messages go to the UI camera; the test expects the
		// enemy list to keep the order they were sent in.
		host.Execute("swipe left");
		host.Execute("send UICamera_iPhone AddEnemy Russia");
		host.Execute("send UICamera_iPhone AddEnemy China");
		host.Execute("click Do_StartGame_");
		PlayerSelection selection = PlayerSelection.Instance;
		Assert.Equal(A.USA, selection.AllianceName);
		Assert.Equal(2, selection.NumCPUEnemies);
		Assert.Equal(new[] { A.Russia, A.China }, selection.EnemyAllianceNameList);
		Assert.Equal(Menuswitcher.MainMenus.Ingame, Shell.Instance.Menuswitcher.currentMenu);
		GameModel game = Shell.Instance.Game;
		// The human's alliance comes first in the game's list, followed by the enemies in the
		// order they were added.
		Assert.Equal(new[] { A.USA, A.Russia, A.China }, game.GetAlliancesList().Select(a => a.Name));
		foreach (AllianceModel a in game.GetAlliancesList())
		{
			Assert.IsType(a.IsHuman ? typeof(HumanPlayer) : typeof(AIPlayer), a.GetPlayer());
			Assert.Same(a, a.GetPlayer().Alliance);
			Assert.Same(a.DME, a.GetPlayer().AI.DME);
			Assert.Equal(2, a.Nations.Count);
		}
		Assert.Same(game.GetPlayerAlliance().GetPlayer(), GameObject.Find("Player1Control").GetComponent<Controllers.HumanPlayerController>().GetHumanPlayer());
		Assert.Same(game.GetPlayerAlliance(), Nation("Canada").Alliance);
		// Brasil was in no chosen alliance, so its nation stays unassigned.
		Assert.Null(Nation("Brasil").Alliance);
		Assert.NotEqual(string.Empty, napStatus.text);
		Assert.Equal(GameModel.GameStatus.Started, game.Status);
		Assert.True(input.ProcessKeys);

		game.View.PauseGame();
		Assert.False(input.ProcessKeys);
		float pausedAt = game.TotalTime;
		// While paused, three seconds of waiting must leave the game's total time exactly where it
		// was.
		host.Wait(3f);
		Assert.Equal(pausedAt, game.TotalTime);
		game.View.ResumeGame();
		Assert.True(input.ProcessKeys);
		// Eight seconds of play is expected to be enough for at least one alliance to have rockets
		// counted.
		host.Wait(8f);
		Assert.True(game.GetAlliancesList().Sum(a => a.DME.NumRocketsTotal) > 0);
		game.ResetGame();
		Assert.Equal(GameModel.GameStatus.Reset, game.Status);
		Assert.False(input.ProcessKeys);
	}

	/// <summary>
	/// Won with a rocket about to land: the next game (another human alliance) has every nation whole,
	/// no rocket in the air, and the first strike button follows the new human's count only.
	/// </summary>
	[Fact]
	public void ASecondGameAfterAWonOneStartsClean()
	{
		Host host = Start("USA Russia");
		GameModel game = Shell.Instance.Game;
		NationModel usa = Nation("USA"), russia = Nation("Russia");
		Give(usa, 1);
		Assert.True(usa.RequestRocketLaunch(null, russia.Position, russia));
		host.Wait(Weapon.FLIGHT_TIME[0]);  // one frame short of the landing
		// Both hits land before the rocket does, so the win comes while the rocket is still in the
		// air.
		Nation("Ukraine").Hit(Weapon.WeaponType.ICBM, usa.Alliance);
		russia.Hit(Weapon.WeaponType.ICBM, usa.Alliance);
		Assert.True(TestWorld.Logged("Game over: USA wins"));
		// The old players are kept so the test can check that the restart detaches each of them
		// from its alliance.
		IPlayer[] old = game.GetAlliancesList().Select(a => a.GetPlayer()).ToArray();

		host.Execute("start Brasil USA");
		host.Wait(1f);
		Assert.All(old, p => Assert.Null(p.Alliance));
		Assert.Empty(Object.FindObjectsOfType<Weapon>());
		Assert.All(Object.FindObjectsOfType<NationView>(), v => Assert.Equal(NationModel.MAX_HIT_POINTS, v.GetModel().HitPoints));
		Assert.Null(russia.Alliance);
		Assert.Equal(NationState.States.idle, russia.CurrentState);
		Assert.Equal(A.Brasil, Human.Name);

		// Brasil is now the human, so only its side counts for first strike. USA's 5 rockets and
		// Canada's 4 leave the button at low arsenal; Brasil's 5 plus Argentina's 4 make it ready.
		string low = Text("14_FS_lowArsenal");
		Assert.Equal(low, Status("Do_NewFirstStrike_"));
		Give(usa, 5);
		Give(Nation("Canada"), 4);
		Assert.Equal(low, Status("Do_NewFirstStrike_"));
		Give(Nation("Brasil"), 5);
		Give(Nation("Argentina"), 4);
		Assert.Equal(Text("14_ready"), Status("Do_NewFirstStrike_"));
	}

	/// <summary>
	/// The main menu: the premium link and the newsletter entry open; the logo and the intro's
	/// rockets go when a game starts and come back in the main menu.
	/// </summary>
	[Fact]
	public void TheMainMenuOpensItsLinksAndKeepsTheIntroOutOfTheGame()
	{
		Host host = TestWorld.Open();
		GameObject logo = LogoController.Instance.transform.GetChild(0).gameObject;
		IntroRocketLauncher intro = Object.FindObjectOfType<IntroRocketLauncher>();
		host.Execute("click PremiumLink");
		Assert.True(TestWorld.Logged("OpenURL: http://localhost/premium"));
		host.Execute("click Newsletter");
		Assert.True(Host.Find("MailChimpSignupOverlay").GetComponent<FirstStrike.UI.Overlays.MailChimpSignupOverlay>().IsVisible);
		Assert.NotEmpty(intro.GetComponentsInChildren<Weapon>());

		host.Execute("start USA Russia");
		host.Wait(7f);
		Assert.False(logo.activeSelf);
		Assert.Empty(intro.GetComponentsInChildren<Weapon>());
		// Saving into slot 2 gives the main menu's Do_Load_ a game to load later in this test.
		SaveLoad.Save(2, float.NaN);
		host.Execute("send UICamera_iPhone SwitchMenu Main");
		host.Wait(7f);
		Assert.True(logo.activeSelf);
		Assert.NotEmpty(intro.GetComponentsInChildren<Weapon>());
		// a game loaded from the main menu is a game too
		host.Execute("click Do_Load_");
		host.Wait(7f);
		Assert.False(logo.activeSelf);
		Assert.Empty(intro.GetComponentsInChildren<Weapon>());
	}
}
