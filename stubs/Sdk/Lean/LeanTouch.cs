// Stand-in for the Lean Touch input library: only the swipe event the scripts listen to, raised by the host's swipe command.
using System;
using UnityEngine;

namespace Lean
{
	public enum SwipeDirection
	{
		None,
		Left,
		Right,
		Up,
		Down
	}

	public class LeanFinger
	{
		public Vector2 SwipeDelta;

		public SwipeDirection Direction
		{
			get
			{
				if (SwipeDelta == Vector2.zero)
					return SwipeDirection.None;
				if (Mathf.Abs(SwipeDelta.x) > Mathf.Abs(SwipeDelta.y))
					return SwipeDelta.x < 0 ? SwipeDirection.Left : SwipeDirection.Right;
				return SwipeDelta.y < 0 ? SwipeDirection.Down : SwipeDirection.Up;
			}
		}
	}

	public static class LeanTouch
	{
		public static event Action<LeanFinger> OnFingerSwipe;

		/// <summary>A finger swipe across the screen by delta pixels.</summary>
		public static void Swipe(Vector2 delta)
		{
			if (OnFingerSwipe != null)
				OnFingerSwipe(new LeanFinger { SwipeDelta = delta });
		}
	}
}
