// Stand-in for UnityEngine (the Unity engine): engine enums with Unity's values (KeyCode, SystemLanguage, RuntimePlatform, ForceMode).
namespace UnityEngine
{
	/// <summary>
	/// Only the keys listed here are named; Unity's KeyCode defines many more.
	/// </summary>
	public enum KeyCode
	{
		Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt
	}

	public enum SystemLanguage
	{
		English = 10
	}

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum ForceMode { Force = 0, Impulse = 1 }
}
