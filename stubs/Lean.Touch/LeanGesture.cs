// Stand-in for Lean Touch (touch input library): LeanGesture, the gestures computed from a list of fingers.
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
	public static class LeanGesture
	{
		// The average movement of the fingers this frame, in screen pixels.
		public static Vector2 GetScreenDelta(List<LeanFinger> fingers)
		{
			Vector2 total = Vector2.zero;
			int count = 0;
			if (fingers != null)
			{
				foreach (LeanFinger finger in fingers)
				{
					if (finger != null)
					{
						total += finger.ScreenDelta;
						count++;
					}
				}
			}
			return count > 0 ? total / count : Vector2.zero;
		}

		// The screen delta scaled to the reference DPI, so a drag moves as far on every screen.
		public static Vector2 GetScaledDelta(List<LeanFinger> fingers)
		{
			return GetScreenDelta(fingers) * LeanTouch.ScalingFactor;
		}
	}
}
