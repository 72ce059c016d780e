using System.Linq;
using UnityEngine;
using Models;
using FirstStrike.AI;
using FirstStrike.Player;
using Xunit;
using A = Models.UsedAlliances.AllianceName;

/// <summary>A new game: the selection, the players, the HUD and the game status (job 4).</summary>
public class GameStartTests
{
	/// <summary>What the selection menus do: PlayerSelection filled, its alliances used, then StartGame.</summary>
	public static GameModel Start(Host host, A human, params A[] enemies)
	{
		PlayerSelection selection = PlayerSelection.Instance;
		selection.Reset();
		selection.AllianceName = human;
		selection.NumCPUEnemies = enemies.Length;
		UsedAlliances.GetInstance().Reset();
		UsedAlliances.GetInstance().UseAlliance(human);
		foreach (A enemy in enemies)
		{
			selection.AddEnemyAllianceName(enemy);
			UsedAlliances.GetInstance().UseAlliance(enemy);
		}
		Shell.Instance.Game.StartGame(false);
		host.Frame();
		return Shell.Instance.Game;
	}

	public static NationModel Nation(string name)
	{
		return GameObject.Find(name).GetComponent<NationView>().GetModel();
	}

	[Fact]
	public void AStartMakesOnePlayerAnAllianceTheStatusReachesListenersAndARestartIsClean()
	{
		Host host = TestWorld.Open();
		InputManager input = Object.FindObjectOfType<InputManager>();
		tk2dTextMesh napStatus = Host.Find("Do_NewNAP_/Status").GetComponent<tk2dTextMesh>();
		Assert.Equal(string.Empty, napStatus.text);

		GameModel game = Start(host, A.USA, A.Russia, A.China);
		Assert.Equal(new[] { A.USA, A.Russia, A.China }, game.GetPlayers().Select(p => p.Alliance.Name));
		Assert.IsType<HumanPlayer>(game.GetPlayers()[0]);
		Assert.All(game.GetPlayers().Skip(1), p => Assert.IsType<AIPlayer>(p));
		foreach (IPlayer p in game.GetPlayers())
		{
			Assert.Same(p, p.Alliance.GetPlayer());
			Assert.Same(p.Alliance.DME, p.AI.DME);
			Assert.Equal(2, p.Alliance.Nations.Count);
		}
		Assert.Same(game.GetPlayers()[0], GameObject.Find("Player1Control").GetComponent<Controllers.HumanPlayerController>().GetHumanPlayer());
		Assert.Same(game.GetPlayerAlliance(), Nation("Canada").Alliance);
		Assert.Null(Nation("Brasil").Alliance);
		Assert.NotEqual(string.Empty, napStatus.text);
		Assert.Equal(GameModel.GameStatus.Started, game.Status);
		Assert.True(input.ProcessKeys);

		game.View.PauseGame();
		Assert.False(input.ProcessKeys);
		float pausedAt = game.TotalTime;
		host.Wait(3f);
		Assert.Equal(pausedAt, game.TotalTime);
		game.View.ResumeGame();
		Assert.True(input.ProcessKeys);
		host.Wait(8f);
		Assert.True(game.GetAlliancesList().Sum(a => a.DME.NumRocketsTotal) > 0);

		IPlayer[] old = game.GetPlayers().ToArray();
		game.ResetGame();
		Assert.Equal(GameModel.GameStatus.Reset, game.Status);
		Assert.False(input.ProcessKeys);
		game = Start(host, A.Brasil, A.Iran);
		Assert.Equal(new[] { A.Brasil, A.Iran }, game.GetPlayers().Select(p => p.Alliance.Name));
		Assert.All(old, p => Assert.Null(p.Alliance));
		Assert.Null(Nation("Russia").Alliance);
		Assert.Equal(0, Nation("Russia").Arsenal.NumWeaponsTotal);
		Assert.Equal(NationState.States.idle, Nation("Russia").CurrentState);
		Assert.Equal(0, Rockets(A.Russia));
		Assert.Equal(A.Brasil, game.GetPlayerAlliance().Name);
		Assert.True(input.ProcessKeys);
	}

	static int Rockets(A name)
	{
		return Shell.Instance.Game.View.GetAlliance(name).DME.NumRocketsTotal;
	}
}
