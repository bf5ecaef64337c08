/*
 * Fills the exit dialog once, on Awake. It reads the message from config, then names and wires
 * both buttons: Exit quits the application, and Cancel hides and removes the UIBlock on the same
 * object.
 */
using ConfigSystem;
using UnityEngine;

namespace UserInterface
{
	/// <summary>
	/// The content of the "Exit/ExitMessageUI" block that back opens: asks whether to leave the game.
	/// </summary>
	public class ExitMessageUI : Behavior
	{
		[SerializeField] [NotNull] protected UnityEngine.UI.Text _messageText;

		[SerializeField] [NotNull] protected UIButton _exitButton;

		[SerializeField] [NotNull] protected UIButton _cancelButton;

		protected string _message;

		public void OnExitPressed()
		{
			Application.Quit();
		}

		public void OnCancelPressed()
		{
			// Needs a UIBlock on the same GameObject; that block animates out and is then
			// reclaimed to the pool.
			GetComponent<UIBlock>().HideAndRemove(true);
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			ApplyConfig();

			_messageText.text = _message;
			_exitButton.gameObject.name = "ExitButton";
			_exitButton.callback = OnExitPressed;
			_cancelButton.gameObject.name = "CancelButton";
			_cancelButton.callback = OnCancelPressed;
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_message = Singleton<ConfigManager>.instance.String("exitMessage.text", "Leave BellaLix?");
		}
	}
}
