// Stand-in for the privacy-consent SDK (outside service): the prompt is logged and counts as seen.
using AdvancedInspector;
using UnityEngine;

namespace PrivacySystem
{
	/// <summary>
	/// Asks once for the player's consent to data collection. No consent SDK is linked in this build:
	/// the prompt is logged and counts as seen.
	/// </summary>
	public class PrivacyManager : Singleton<PrivacyManager>
	{
		protected const string consentPromptSeenKey = "privacy.consentPromptSeen";

		[Inspect]
		public bool consentPromptSeen
		{
			get { return PlayerPrefs.GetInt(consentPromptSeenKey, 0) == 1; }
			protected set { PlayerPrefs.SetInt(consentPromptSeenKey, value ? 1 : 0); }
		}

		[Inspect]
		public void ShowConsentPrompt()
		{
			LogE.Log(this, "Consent prompt: no consent SDK in this build");
			consentPromptSeen = true;
		}
	}
}
