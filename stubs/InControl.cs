// Stand-in for InControl: action sets of named player actions bound to keys, read each frame from
// Unity's Input (the host sets key state on the Unity stand-in), and InControl's InputManager with
// its OnSetup event.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
	/// <summary>InControl's manager; the game only hooks OnSetup, raised once by Setup.</summary>
	public static class InputManager
	{
		public static event Action OnSetup;

		private static bool isSetup;

		/// <summary>Host: sets InControl up (once) and raises OnSetup.</summary>
		public static void Setup()
		{
			if (isSetup)
				return;
			isSetup = true;
			if (OnSetup != null)
				OnSetup();
		}
	}

	/// <summary>A set of named actions.</summary>
	public class PlayerActionSet
	{
		private readonly List<PlayerAction> actions = new List<PlayerAction>();

		public ReadOnlyCollection<PlayerAction> Actions
		{
			get { return actions.AsReadOnly(); }
		}

		public PlayerAction CreatePlayerAction(string name)
		{
			var action = new PlayerAction(name, this);
			actions.Add(action);
			return action;
		}

		/// <summary>Removes every binding of every action of the set.</summary>
		public void Reset()
		{
			foreach (var action in actions)
				action.ClearBindings();
		}
	}

	/// <summary>
	/// One action; it is pressed while any of its keys is held. The state is read from Unity's Input
	/// as the frame has it.
	/// </summary>
	public class PlayerAction
	{
		private readonly List<KeyCode> keys = new List<KeyCode>();

		public PlayerAction(string name, PlayerActionSet owner)
		{
			Name = name;
		}

		public string Name { get; private set; }

		/// <summary>Host: binds a key to this action.</summary>
		public void Bind(KeyCode key)
		{
			if (!keys.Contains(key))
				keys.Add(key);
		}

		public void ClearBindings()
		{
			keys.Clear();
		}

		public bool IsPressed
		{
			get
			{
				foreach (var key in keys)
					if (Input.GetKey(key))
						return true;
				return false;
			}
		}

		/// <summary>Pressed this frame and not held by another of its keys before.</summary>
		public bool WasPressed
		{
			get
			{
				bool down = false;
				foreach (var key in keys)
				{
					if (Input.GetKeyDown(key))
						down = true;
					else if (Input.GetKey(key))
						return false;
				}
				return down;
			}
		}

		/// <summary>Released this frame with none of its keys still held.</summary>
		public bool WasReleased
		{
			get
			{
				bool up = false;
				foreach (var key in keys)
				{
					if (Input.GetKey(key))
						return false;
					if (Input.GetKeyUp(key))
						up = true;
				}
				return up;
			}
		}

		/// <summary>1 while pressed, else 0 (keys are digital).</summary>
		public float Value
		{
			get { return IsPressed ? 1f : 0f; }
		}
	}
}
