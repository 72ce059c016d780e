// Stand-in for DigitalRubyShared (Fingers, the touch gesture package): FingersScript keeps the
// added gesture recognizers; the host performs a swipe with FingersScript.Instance.SimulateSwipe,
// which the swipe recognizers that accept its direction report through their Updated event, as the
// touches of one finger: Began, Executing, Ended.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRubyShared
{
	public enum GestureRecognizerState
	{
		Possible,
		Began,
		Executing,
		Ended,
	}

	public enum SwipeGestureRecognizerDirection
	{
		Left,
		Right,
		Down,
		Up,
		Any,
	}

	/// <summary>One finger: its id and its place now and before, in screen pixels (y up).</summary>
	public struct GestureTouch
	{
		public GestureTouch(int id, float x, float y, float previousX, float previousY)
		{
			Id = id;
			X = x;
			Y = y;
			PreviousX = previousX;
			PreviousY = previousY;
		}

		public int Id { get; private set; }
		public float X { get; private set; }
		public float Y { get; private set; }
		public float PreviousX { get; private set; }
		public float PreviousY { get; private set; }
	}

	public delegate void GestureRecognizerUpdated(GestureRecognizer gesture, ICollection<GestureTouch> touches);

	public abstract class GestureRecognizer : IDisposable
	{
		public GestureRecognizerState State { get; private set; }

		public event GestureRecognizerUpdated Updated;

		public bool Disposed { get; private set; }

		protected void SetState(GestureRecognizerState state, ICollection<GestureTouch> touches)
		{
			State = state;
			if (Updated != null)
				Updated(this, touches);
		}

		public void Reset()
		{
			State = GestureRecognizerState.Possible;
		}

		/// <summary>A disposed recognizer no longer recognizes and drops its listeners.</summary>
		public void Dispose()
		{
			Disposed = true;
			Updated = null;
			Reset();
		}
	}

	public class SwipeGestureRecognizer : GestureRecognizer
	{
		public SwipeGestureRecognizerDirection Direction = SwipeGestureRecognizerDirection.Any;

		/// <summary>How far off its axis a swipe may go and still start; a simulated swipe is straight.</summary>
		public float DirectionThreshold = 1.5f;

		public SwipeGestureRecognizerDirection EndDirection { get; private set; }

		public bool Accepts(SwipeGestureRecognizerDirection direction)
		{
			return !Disposed && (Direction == SwipeGestureRecognizerDirection.Any || Direction == direction);
		}

		/// <summary>Reports a straight one-finger swipe in the direction: Began, Executing, Ended.</summary>
		internal void Perform(SwipeGestureRecognizerDirection direction, float screenWidth, float screenHeight)
		{
			float startX = screenWidth / 2f, startY = screenHeight / 2f;
			float dx = 0f, dy = 0f;
			switch (direction)
			{
				case SwipeGestureRecognizerDirection.Left: dx = -screenWidth / 4f; break;
				case SwipeGestureRecognizerDirection.Right: dx = screenWidth / 4f; break;
				case SwipeGestureRecognizerDirection.Down: dy = -screenHeight / 4f; break;
				case SwipeGestureRecognizerDirection.Up: dy = screenHeight / 4f; break;
			}

			EndDirection = direction;
			SetState(GestureRecognizerState.Began, new[] { new GestureTouch(0, startX, startY, startX, startY) });
			SetState(GestureRecognizerState.Executing, new[] { new GestureTouch(0, startX + dx / 2f, startY + dy / 2f, startX, startY) });
			SetState(GestureRecognizerState.Ended, new[] { new GestureTouch(0, startX + dx, startY + dy, startX + dx / 2f, startY + dy / 2f) });
			Reset();
		}
	}

	/// <summary>Keeps the gesture recognizers the scripts add.</summary>
	public class FingersScript
	{
		private static FingersScript instance;
		private readonly List<GestureRecognizer> gestures = new List<GestureRecognizer>();

		public static FingersScript Instance
		{
			get
			{
				if (instance == null)
					instance = new FingersScript();
				return instance;
			}
		}

		public bool AddGesture(GestureRecognizer gesture)
		{
			if (gesture == null || gestures.Contains(gesture))
				return false;
			gestures.Add(gesture);
			return true;
		}

		public bool RemoveGesture(GestureRecognizer gesture)
		{
			return gestures.Remove(gesture);
		}

		/// <summary>
		/// Host: one finger swipes across a quarter of the screen in the direction (Any is taken as
		/// no movement). Returns how many swipe recognizers took it.
		/// </summary>
		public int SimulateSwipe(SwipeGestureRecognizerDirection direction)
		{
			int count = 0;
			foreach (var gesture in gestures.ToArray())
			{
				var swipe = gesture as SwipeGestureRecognizer;
				if (swipe != null && swipe.Accepts(direction))
				{
					swipe.Perform(direction, Screen.width, Screen.height);
					count++;
				}
			}
			return count;
		}
	}
}
