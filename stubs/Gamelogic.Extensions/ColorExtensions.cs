// Stand-in for Gamelogic Extensions (Unity utility library): the Color brightness extensions, computed as the library does.
using UnityEngine;

namespace Gamelogic.Extensions {
	public static class ColorExtensions {
		// Mean of the red, green and blue components.
		public static float Brightness(this Color color) {
			return (color.r + color.g + color.b) / 3f;
		}

		// The colour scaled to the given brightness (grey of that brightness for black), alpha kept.
		public static Color WithBrightness(this Color color, float brightness) {
			if (color.r + color.g + color.b <= Mathf.Epsilon) return new Color(brightness, brightness, brightness, color.a);
			float factor = brightness / color.Brightness();
			return new Color(color.r * factor, color.g * factor, color.b * factor, color.a);
		}
	}
}
