using UnityEngine;

namespace BellaLix
{
	/// <summary>
	/// The menu button in the screen's corner: what pressing it does changes with the screen (its icon is art, not held here).
	/// </summary>
	public class UIMenuButtonManager : Singleton<UIMenuButtonManager>
	{
		[SerializeField] [NotNull] protected UserInterface_Old.UIButton _button;

		public UserInterface_Old.UIButton button => _button;

		public void SetButtonIcon(string icon)
		{
		}

		public void ResetButtonIcon()
		{
		}

		public void ShowButton()
		{
			_button.gameObject.SetActive(true);
		}

		public void HideButton()
		{
			_button.gameObject.SetActive(false);
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();

			_button.gameObject.name = "MenuButton";
		}
	}
}
