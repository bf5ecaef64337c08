// Stand-in for I2 Localization (Unity localization plugin): holds the current language name.
namespace I2.Loc {
	public static class LocalizationManager {
		public static string CurrentLanguage { get; set; } = "English";
	}
}
