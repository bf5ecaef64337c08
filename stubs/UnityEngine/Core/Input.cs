// Stand-in for UnityEngine (the Unity engine): Input fed by the host (SetKey, SetTouch), rolled once a frame: GetKeyDown by KeyCode or name, and the host's finger as touch 0.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
		static readonly List<(KeyCode key, bool down)> _events = new List<(KeyCode, bool)>();
		static readonly List<Touch> _touches = new List<Touch>();
		static Vector2 _touchPosition;
		static bool _touchDown;

		public static void SetKey(KeyCode key, bool down) => _events.Add((key, down));

		// The host's finger: where it is and whether it touches the screen; read at the start of the next frame.
		public static void SetTouch(Vector2 position, bool down) { _touchPosition = position; _touchDown = down; }

		internal static void Roll()
		{
			_down.Clear(); _up.Clear();
			var later = new List<(KeyCode, bool)>();
			foreach (var (key, down) in _events)
			{
				if (down) { if (_held.Add(key)) _down.Add(key); }
				else if (_down.Contains(key)) later.Add((key, false));
				else if (_held.Remove(key)) _up.Add(key);
			}
			_events.Clear();
			_events.AddRange(later);

			// Began on the frame the finger is put down, Moved or Stationary while it stays, Ended on the frame it is lifted.
			Touch? last = _touches.Count > 0 ? _touches[0] : (Touch?)null;
			_touches.Clear();
			if (_touchDown)
				_touches.Add(new Touch { position = _touchPosition, phase = last == null || last.Value.phase == TouchPhase.Ended ? TouchPhase.Began
					: last.Value.position != _touchPosition ? TouchPhase.Moved : TouchPhase.Stationary });
			else if (last != null && last.Value.phase != TouchPhase.Ended)
				_touches.Add(new Touch { position = _touchPosition, phase = TouchPhase.Ended });
		}

		internal static void Reset() { _held.Clear(); _down.Clear(); _up.Clear(); _events.Clear(); _touches.Clear(); _touchDown = false; }

		public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
		public static bool GetKeyDown(string name) => GetKeyDown(Key(name));

		public static int touchCount => _touches.Count;
		public static Touch GetTouch(int index) => _touches[index];

		static readonly Dictionary<string, KeyCode> _names = new Dictionary<string, KeyCode>
		{
			["escape"] = KeyCode.Escape, ["space"] = KeyCode.Space, ["return"] = KeyCode.Return, ["enter"] = KeyCode.Return,
			["backspace"] = KeyCode.Backspace, ["tab"] = KeyCode.Tab, ["delete"] = KeyCode.Delete,
			["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow,
			["left shift"] = KeyCode.LeftShift, ["right shift"] = KeyCode.RightShift, ["left ctrl"] = KeyCode.LeftControl,
			["right ctrl"] = KeyCode.RightControl, ["left alt"] = KeyCode.LeftAlt, ["right alt"] = KeyCode.RightAlt,
		};

		// Unity's key names: "a".."z", "0".."9", "escape", "space", "up", "left shift", "f1"...
		public static KeyCode Key(string name)
		{
			var n = name.ToLowerInvariant();
			if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return KeyCode.A + (n[0] - 'a');
			if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
			if (n.Length > 1 && n[0] == 'f' && int.TryParse(n.Substring(1), out var f) && f >= 1 && f <= 12) return KeyCode.F1 + (f - 1);
			if (_names.TryGetValue(n, out var k)) return k;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}
}
