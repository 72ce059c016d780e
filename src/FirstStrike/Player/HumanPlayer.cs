/*
 * Player driven by the user through a scene controller, which the constructor looks up and
 * registers this player with. Requests from the controller either go to the Subcommandante, with
 * this player's alliance added for super weapons, or go straight to the nation model with null as
 * the first argument. ReportPlayerAction passes commands on to subscribers of
 * UserInteractionEvent, and saving works as in the computer player.
 */
using System;
using FirstStrike.AI;
using Models;
using UnityEngine;
using Controllers;
using System.Runtime.Serialization;

namespace FirstStrike.Player 
{
	// Concrete Class
	public class HumanPlayer: NPlayer, ISaveLoad
	{
		#region Fields
		public class UserInteractionEventArgs : EventArgs
		{
			public  PlayerView.Command UserCommand { get; set; }
		}

		/// <summary>
		/// Declared with plain EventHandler, so subscribers must cast the event args to
		/// UserInteractionEventArgs to read the command.
		/// </summary>
		public event EventHandler UserInteractionEvent;

		private HumanPlayerController controller;
		#endregion


		#region implemented abstract members of NPlayer
		public override void InitWithAlliance(Models.AllianceModel alliance)
		{
			base.InitWithAlliance (alliance);
		}

		public override void SetUpGameModelHandlers ()
		{
			base.SetUpGameModelHandlers ();
			// For the Human Player we do not set any handlers for game model stuff at the moment, 
			// because we are hoping that this role will fulfilled by the Dataview
		}

		public override void TearDown()
		{
			base.TearDown ();
			ai.TearDown();
		}

		#endregion

		public HumanPlayer() : base()
		{
			// Requires the active scene to contain an object named Player1Control with a
			// HumanPlayerController; Load and the player factory both run this constructor, so
			// they depend on that scene too.
			controller = GameObject.Find("Player1Control").GetComponent<HumanPlayerController>();
			controller.SetModel(this);
			// Human players start with the weapon display unlocked, whereas the base class leaves
			// the flag at its default of false.
			_isWeaponDisplayUnlocked = true;
		}

		public void ReportPlayerAction(PlayerView.Command command)
		{
			// Skips building the args when nobody has subscribed.
			if (UserInteractionEvent != null)
			{
				UserInteractionEventArgs e = new UserInteractionEventArgs();
				e.UserCommand = command;
				UserInteractionEvent(this, e);
			}
		}

		#region implemented abstract members of NPlayer

		public override bool IsHuman {
			get { 
				return true;
			}
		}
		#endregion
		public void RequestFirstStrike(Vector3 hitpoint, NationModel epicenter)
		{
			ai.RequestFirstStrike(hitpoint, epicenter, false);
		}

		public void RequestSuperWeapon(SuperWeaponTypes swType, Vector3[] hitpoints, NationModel epicenter)
		{
			ai.RequestSuperWeapon(swType, hitpoints, epicenter, _alliance);
		}

		public void RequestSuperWeapon(SuperWeaponTypes swType, Vector3 hitpoint, NationModel epicenter)
		{
			ai.RequestSuperWeapon(swType, hitpoint, epicenter, _alliance);
		}

		public void ExpandTo(NationModel attackingNation, NationModel targetNation) 
		{
			attackingNation.ExpandTo(null, targetNation, 0f);
		}

		public void RequestQuickDefend(NationModel nation) 
		{
			// Each weapon returned by RequestQuickDefend gets one interceptor request; an empty
			// result launches nothing.
			foreach (Weapon incoming in nation.RequestQuickDefend())
				RequestInterceptorLaunch(nation, incoming);
		}

		public void RequestInterceptorLaunch(NationModel nation, Weapon weapon)
		{
			nation.RequestInterceptorLaunch(null, weapon);
		}

		public bool RequestRocketLaunch(NationModel nation, Vector3 target, NationModel targetNation)
		{
			return nation.RequestRocketLaunch(null, target, targetNation);
		}

		#region ISaveLoad implementation
		public object Load(SerializationInfo info)
		{
			// Returns a new player instead of filling this one, so the scene lookup in the
			// constructor runs again during loading.
			HumanPlayer humanPlayer = new HumanPlayer();

			humanPlayer._isWeaponDisplayUnlocked = (bool)info.GetValue("_isWeaponDisplayUnlocked", typeof(bool));

			humanPlayer.ai = (Subcommandante)info.GetValue("ai", typeof(Subcommandante));

			return humanPlayer;
		}
		public void Save(SerializationInfo info) 
		{
			info.AddValue("_isWeaponDisplayUnlocked", _isWeaponDisplayUnlocked);
			info.AddValue("ai", ai);
		}
		#endregion

	}
}
