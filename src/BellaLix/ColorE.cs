// The maker's colour helpers: HTML hex strings ("#RGB", "#RRGGBB", "#RRGGBBAA", "#" optional) to colours and back, alpha setting.
using System;
using System.Globalization;
using UnityEngine;

public static class ColorE
{
	public static Color FromHTML(this string html)
	{
		string hex = (html ?? "").Trim().TrimStart('#');

		// Shorthand digits are doubled, so "F0A" becomes "FF00AA" and "F0A8" becomes "FF00AA88".
		if (hex.Length == 3 || hex.Length == 4)
		{
			string expanded = "";

			foreach (char digit in hex)
			{
				expanded += new string(digit, 2);
			}

			hex = expanded;
		}

		// Six digits get an opaque alpha of FF.
		if (hex.Length == 6)
		{
			hex += "FF";
		}

		uint value;

		// Any other length or a non-hex digit is logged and yields white.
		if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
		{
			LogE.Error(typeof(ColorE), "Not an HTML colour:", html);
			return Color.white;
		}

		// The bytes read as RRGGBBAA, so 0xFF8000FF gives red 1, green about 0.502, blue 0 and
		// alpha 1.
		return new Color(
			((value >> 24) & 0xFF) / 255f,
			((value >> 16) & 0xFF) / 255f,
			((value >> 8) & 0xFF) / 255f,
			(value & 0xFF) / 255f);
	}

	public static string ToHTML(this Color color)
	{
		return "#" + Byte(color.r) + Byte(color.g) + Byte(color.b) + Byte(color.a);
	}

	public static Color SetA(this Color color, float a)
	{
		return new Color(color.r, color.g, color.b, a);
	}

	static string Byte(float channel)
	{
		// For example, a channel of 0.5 becomes 128 and then "80"; out-of-range channels are
		// clamped first.
		return ((int)Math.Round(Mathf.Clamp01(channel) * 255f)).ToString("X2");
	}
}
