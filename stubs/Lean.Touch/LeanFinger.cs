// Stand-in for Lean Touch (touch input library): LeanFinger, one finger's screen positions this frame and last frame.
using UnityEngine;

namespace Lean.Touch
{
	public class LeanFinger
	{
		public bool Set;
		public Vector2 ScreenPosition;
		public Vector2 LastScreenPosition;

		public Vector2 ScreenDelta
		{
			get { return ScreenPosition - LastScreenPosition; }
		}
	}
}
