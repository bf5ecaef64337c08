using System.Collections.Generic;
using AdvancedInspector;
using InputSystem;

namespace UserInterface_Old
{
	/// <summary>
	/// The old UI: a stack of windows, the top one shown; back closes the top window.
	/// </summary>
	public class UIManager : Singleton<UIManager>
	{
		public delegate void WindowChanged(UIWindow window);
		public delegate void UIClosed();

		public event WindowChanged OnPushedWindow;
		public event WindowChanged OnPoppedWindow;
		public event UIClosed OnUIClosed;

		protected List<UIWindow> _windows = new List<UIWindow>();
		protected bool _backPressed;

		[Inspect]
		public int numWindows
		{
			get
			{
				return _windows.Count;
			}
		}

		/// <summary>
		/// Spawns the window's prefab, inactive, through the pool, so that the pooled behaviours placed in it get their first spawn
		/// </summary>
		public UIWindow CreateWindow(string prefabPath)
		{
			return Singleton<PoolManager>.instance.SpawnAndAttach<UIWindow>(prefabPath, gameObject, false);
		}

		public UIWindow CreateAndShowWindow(string prefabPath)
		{
			UIWindow window = CreateWindow(prefabPath);
			window.destroyWhenClosed = true;
			ShowWindow(window);
			return window;
		}

		public void ShowWindow(UIWindow window)
		{
			if (_windows.Count > 0)
			{
				_windows[_windows.Count - 1].gameObject.SetActive(false);
			}

			_windows.Remove(window);
			_windows.Add(window);
			window.gameObject.SetActive(true);

			if (OnPushedWindow != null)
			{
				OnPushedWindow(window);
			}
		}

		/// <summary>
		/// Closes the top window and shows the one below it
		/// </summary>
		[Inspect]
		public void CloseWindow()
		{
			if (_windows.Count == 0)
			{
				return;
			}

			PopWindow();

			if (_windows.Count > 0)
			{
				_windows[_windows.Count - 1].gameObject.SetActive(true);
			}
			else if (OnUIClosed != null)
			{
				OnUIClosed();
			}
		}

		/// <summary>
		/// Closes every window
		/// </summary>
		[Inspect]
		public void CloseUI()
		{
			if (_windows.Count == 0)
			{
				return;
			}

			while (_windows.Count > 0)
			{
				PopWindow();
			}

			if (OnUIClosed != null)
			{
				OnUIClosed();
			}
		}

		protected void PopWindow()
		{
			UIWindow window = _windows[_windows.Count - 1];
			_windows.RemoveAt(_windows.Count - 1);
			window.gameObject.SetActive(false);

			if (OnPoppedWindow != null)
			{
				OnPoppedWindow(window);
			}

			if (window.destroyWhenClosed)
			{
				Destroy(window.gameObject);
			}
		}

		protected void OnInputEventRaised(InputEvent inputEvent, System.Object sender)
		{
			if (inputEvent is BackButtonInputEvent && numWindows > 0)
			{
				_backPressed = true;
			}
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			Singleton<InputEventStream>.instance.OnRaised += OnInputEventRaised;
		}

		// back is handled after every listener of this frame saw the window open, so that none of them handles it too
		protected void LateUpdate()
		{
			if (_backPressed)
			{
				_backPressed = false;
				CloseWindow();
			}
		}
	}
}
