// Stand-in for UnityEngine (the Unity engine): engine enums with Unity's values (KeyCode, SystemLanguage, RuntimePlatform, ForceMode).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
}
