/*
 * Records in a TutorialUserData which one-time messages and tutorials the player has seen, and
 * shows them. Each Show method first sets its flag and saves it, then presents. Messages use a
 * pooled WorldContextualMessage attached to this object. The ad apology uses a spawned UI block
 * that stays until FinishAdApologyMessage. Tutorials use a prefab copy that is destroyed when its
 * promise resolves. Only the two tutorial methods skip when already seen; the message methods show
 * again on every call. User data is loaded in AwakeBehavior, so the flag properties and Show
 * methods need Awake to have run.
 */
using AdvancedInspector;
using AnalyticsSystem;
using ConfigSystem;
using RSG;
using UnityEngine;
using UserDataSystem;
using UserInterface;
using UXGuidanceSystem;

namespace BellaLix
{
	/// <summary>
	/// Shows each tutorial and message once, remembering in user data which ones were seen.
	/// </summary>
	public class TutorialManager : Singleton<TutorialManager>
	{
		protected TutorialUserData _userData;
		/// <summary>
		/// Holds the block from ShowAdApologyMessage until FinishAdApologyMessage; a second Show
		/// overwrites it, so Finish only removes the latest block.
		/// </summary>
		protected BasicUIBlock _adApologyMessageBlock;
		/// <summary>
		/// Both texts are filled by ApplyConfig from config keys, falling back to the built-in
		/// defaults when a key is absent.
		/// </summary>
		protected string _welcomeMessageText;
		protected string _outOfStaminaMessageText;

		/// <summary>
		/// These read straight from the user data object, so they show flags set this session
		/// whether or not they were saved yet.
		/// </summary>
		[Inspect] public bool welcomeMessageSeen => _userData.welcomeMessageSeen;
		[Inspect] public bool outOfStaminaMessageSeen => _userData.outOfStaminaMessageSeen;
		[Inspect] public bool adApologyMessageSeen => _userData.adApologyMessageSeen;
		[Inspect] public bool ratingRequestSeen => _userData.ratingRequestSeen;
		[Inspect] public bool notificationRequestSeen => _userData.notificationRequestSeen;
		[Inspect] public bool drumTutorialSeen => _userData.drumTutorialSeen;
		[Inspect] public bool nightTutorialSeen => _userData.nightTutorialSeen;

		#region Messages

		[Inspect]
		public IPromise ShowWelcomeMessage()
		{
			// The flag is saved before the message appears, so it counts as seen even if the
			// message is never dismissed.
			_userData.welcomeMessageSeen = true;
			_userData.Save();

			return PresentMessage("Tutorial/WelcomeMessage", _welcomeMessageText);
		}

		[Inspect]
		public IPromise ShowOutOfStaminaMessage()
		{
			_userData.outOfStaminaMessageSeen = true;
			_userData.Save();

			return PresentMessage("Tutorial/OutOfStaminaMessage", _outOfStaminaMessageText);
		}

		[Inspect]
		public void ShowAdApologyMessage()
		{
			_userData.adApologyMessageSeen = true;
			_userData.Save();

			_adApologyMessageBlock = UIBlock.SpawnAndShow<BasicUIBlock>("Tutorial/AdApologyMessage", UIBlock.State.Expanded, true, false);

			// The message's content (its accept button's handler) sits on the block.
			if(_adApologyMessageBlock.GetComponent<AdApologyMessage>() == null)
			{
				// Added only when the prefab lacks one, so a block that already carries the
				// component gets no second copy.
				_adApologyMessageBlock.gameObject.AddComponent<AdApologyMessage>();
			}
		}

		public void FinishAdApologyMessage()
		{
			// Returns early when no block is held, so a repeated call, or a call before any Show,
			// does nothing.
			if(_adApologyMessageBlock == null) return;

			_adApologyMessageBlock.HideAndRemove(true);
			// Cleared so a later Finish does not hide the same block again.
			_adApologyMessageBlock = null;
		}

		public void FinishNightUnlockedMessage()
		{
			// Unlike the other flags, this one is set when the message finishes rather than when
			// it is shown.
			_userData.nightUnlockedMessageSeen = true;
			_userData.Save();
		}

		/// <summary>
		/// The store's rating prompt; this build has no store to rate in, so it is only logged.
		/// </summary>
		[Inspect]
		public void ShowRatingRequest()
		{
			_userData.ratingRequestSeen = true;
			_userData.Save();

			LogE.Log(this, "Rating request: no store rating prompt in this build");
			Singleton<AnalyticsManager>.instance.LogEvent("tutorial_ratingRequest");
		}

		/// <summary>
		/// Asks the system for notification permission; returns whether the request could be shown
		/// (this build has no notification service).
		/// </summary>
		[Inspect]
		public bool ShowNotificationRequest()
		{
			_userData.notificationRequestSeen = true;
			_userData.Save();

			LogE.Log(this, "Notification request: no notification service in this build");
			// Always false because no request can be made; the flag above is still recorded as
			// seen.
			return false;
		}

		protected IPromise PresentMessage(string prefabPath, string text)
		{
			WorldContextualMessage message = Singleton<PoolManager>.instance.SpawnAndAttach<WorldContextualMessage>(prefabPath, gameObject, true);
			message.text = text;

			// The message returns to the pool only once its Present promise resolves; if Present
			// rejects, Then skips the reclaim and the message stays spawned.
			return message.Present().Then(() => Singleton<PoolManager>.instance.Reclaim(message));
		}

		#endregion

		#region Tutorials

		[Inspect]
		public IPromise ShowDrumTutorial()
		{
			// An already-resolved promise when seen, so callers can chain on the result either
			// way.
			if(drumTutorialSeen) return Promise.Resolved();

			// Set here but saved in PresentTutorial, before the tutorial is shown.
			_userData.drumTutorialSeen = true;

			return PresentTutorial<DrumTutorial>(tutorial => tutorial.Present());
		}

		[Inspect]
		public IPromise ShowNightTutorial()
		{
			if(nightTutorialSeen) return Promise.Resolved();

			_userData.nightTutorialSeen = true;

			return PresentTutorial<NightTutorial>(tutorial => tutorial.Present());
		}

		// Saves the tutorial as seen, then shows a copy of its prefab, Tutorial/<its type>, until it is done.
		protected IPromise PresentTutorial<T>(System.Func<T, IPromise> present) where T : Component
		{
			_userData.Save();

			// Loads the component from Resources at Tutorial/<type name>, e.g.
			// Tutorial/DrumTutorial for DrumTutorial, and parents the copy under this manager.
			T tutorial = Instantiate(Resources.Load<T>("Tutorial/" + typeof(T).Name), transform);
			// Instantiate keeps the prefab's active state, so the copy is activated in case the
			// prefab is stored inactive.
			tutorial.gameObject.SetActive(true);

			// The present callback chooses how the tutorial starts; the copy is destroyed once its
			// promise resolves.
			return present(tutorial).Then(() => Destroy(tutorial.gameObject));
		}

		#endregion

		protected override void AwakeBehavior()
		{
			// Base first so the singleton instance is registered, then the config texts, then the
			// saved flags.
			base.AwakeBehavior();
			ApplyConfig();

			_userData = TutorialUserData.Get();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_welcomeMessageText = Singleton<ConfigManager>.instance.String("tutorial.welcomeMessage.text", "Welcome aboard! Tap a planet to start your odyssey.");
			_outOfStaminaMessageText = Singleton<ConfigManager>.instance.String("tutorial.outOfStaminaMessage.text", "Out of stamina! It comes back over time, or refill it with a soundstone.");
		}
	}

	public class TutorialUserData : UserData
	{
		public bool welcomeMessageSeen { get; set; }
		public bool outOfStaminaMessageSeen { get; set; }
		public bool adApologyMessageSeen { get; set; }
		public bool nightUnlockedMessageSeen { get; set; }
		public bool ratingRequestSeen { get; set; }
		public bool notificationRequestSeen { get; set; }
		public bool drumTutorialSeen { get; set; }
		public bool nightTutorialSeen { get; set; }

		public TutorialUserData() : base()
		{
			// Set in the constructor so the key is in place before Get calls Load.
			key = "Tutorial";
		}

		public static TutorialUserData Get()
		{
			TutorialUserData userData = new TutorialUserData();

			userData.Load();

			return userData;
		}

		public override Interfaces.SerializedData Serialize()
		{
			// Every flag is copied here and back in Deserialize; a new flag needs a property, a
			// field in TutorialUserDataData and a line in both methods to persist.
			TutorialUserDataData data = new TutorialUserDataData();

			data.welcomeMessageSeen = welcomeMessageSeen;
			data.outOfStaminaMessageSeen = outOfStaminaMessageSeen;
			data.adApologyMessageSeen = adApologyMessageSeen;
			data.nightUnlockedMessageSeen = nightUnlockedMessageSeen;
			data.ratingRequestSeen = ratingRequestSeen;
			data.notificationRequestSeen = notificationRequestSeen;
			data.drumTutorialSeen = drumTutorialSeen;
			data.nightTutorialSeen = nightTutorialSeen;

			return data;
		}

		public override void Deserialize(Interfaces.SerializedData rawData)
		{
			// Cast returns the same object when it already is TutorialUserDataData, otherwise
			// converts through JSON, where any flag missing from the saved data comes back false.
			TutorialUserDataData data = rawData.Cast<TutorialUserDataData>();

			welcomeMessageSeen = data.welcomeMessageSeen;
			outOfStaminaMessageSeen = data.outOfStaminaMessageSeen;
			adApologyMessageSeen = data.adApologyMessageSeen;
			nightUnlockedMessageSeen = data.nightUnlockedMessageSeen;
			ratingRequestSeen = data.ratingRequestSeen;
			notificationRequestSeen = data.notificationRequestSeen;
			drumTutorialSeen = data.drumTutorialSeen;
			nightTutorialSeen = data.nightTutorialSeen;
		}
	}

	public class TutorialUserDataData : UserDataData
	{
		public bool welcomeMessageSeen;
		public bool outOfStaminaMessageSeen;
		public bool adApologyMessageSeen;
		public bool nightUnlockedMessageSeen;
		public bool ratingRequestSeen;
		public bool notificationRequestSeen;
		public bool drumTutorialSeen;
		public bool nightTutorialSeen;
	}
}
