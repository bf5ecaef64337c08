// Stand-in for Lean Touch (touch input library): LeanTouch, turning Input's first touch into finger events once a frame, before Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Touch
{
	public static class LeanTouch
	{
		// Lean Touch's default reference DPI for scaled deltas.
		public const float ReferenceDpi = 200.0f;

		public static List<LeanFinger> Fingers = new List<LeanFinger>();

		public static event Action<LeanFinger> OnFingerDown;
		public static event Action<LeanFinger> OnFingerUp;

		static List<LeanFinger> _filteredFingers = new List<LeanFinger>();

		static LeanTouch()
		{
			Simulation.onEarlyUpdate += UpdateFingers;
			Simulation.onReset += Clear;
		}

		public static float ScalingFactor
		{
			get
			{
				float dpi = Screen.dpi;
				return dpi <= 0.0f ? 1.0f : ReferenceDpi / dpi;
			}
		}

		// No finger starts over a GUI element here, so ignoreIfStartedOverGui filters none.
		public static List<LeanFinger> GetFingers(bool ignoreIfStartedOverGui, int requiredFingerCount = 0)
		{
			_filteredFingers.Clear();
			_filteredFingers.AddRange(Fingers);
			if (requiredFingerCount > 0 && _filteredFingers.Count != requiredFingerCount)
			{
				_filteredFingers.Clear();
			}
			return _filteredFingers;
		}

		public static float GetDampenFactor(float dampening, float deltaTime)
		{
			if (dampening < 0.0f)
			{
				return 1.0f;
			}
			return 1.0f - MathF.Exp(-dampening * deltaTime);
		}

		static void UpdateFingers()
		{
			// A finger lifted last frame leaves the list now, as Lean Touch moves it to its inactive fingers.
			Fingers.RemoveAll(f => !f.Set);

			if (Input.touchCount == 0) return;
			var touch = Input.GetTouch(0);
			LeanFinger finger = Fingers.Count > 0 ? Fingers[0] : null;
			if (finger != null)
			{
				finger.LastScreenPosition = finger.ScreenPosition;
				finger.ScreenPosition = touch.position;
			}

			if (touch.phase == TouchPhase.Began && finger == null)
			{
				finger = new LeanFinger { ScreenPosition = touch.position, LastScreenPosition = touch.position, Set = true };
				Fingers.Add(finger);
				OnFingerDown?.Invoke(finger);
			}
			else if (touch.phase == TouchPhase.Ended && finger != null)
			{
				finger.Set = false;
				OnFingerUp?.Invoke(finger);
			}
		}

		static void Clear()
		{
			Fingers.Clear();
			_filteredFingers.Clear();
		}
	}
}
