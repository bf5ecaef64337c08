using AdvancedInspector;
using ConfigSystem;
using UnityEngine;

namespace BellaLix
{
	/// <summary>
	/// The menu button in the screen's corner: its icon and what pressing it does change with the screen.
	/// </summary>
	public class UIMenuButtonManager : Singleton<UIMenuButtonManager>
	{
		[SerializeField] [NotNull] protected UserInterface_Old.UIButton _button;

		protected string _defaultIcon;

		public UserInterface_Old.UIButton button => _button;

		[Inspect]
		public string icon { get; protected set; }

		public void SetButtonIcon(string icon)
		{
			this.icon = icon;
		}

		public void ResetButtonIcon()
		{
			icon = _defaultIcon;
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
			ApplyConfig();

			_button.gameObject.name = "MenuButton";
			ResetButtonIcon();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_defaultIcon = Singleton<ConfigManager>.instance.String("menuButton.defaultIcon", "menu");
		}
	}
}
