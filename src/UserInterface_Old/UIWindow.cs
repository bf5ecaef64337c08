using UnityEngine;
using UnityEngine.UI;

namespace UserInterface_Old
{
	/// <summary>
	/// A window of the old UI, pushed on and popped off UIManager's stack.
	/// </summary>
	public class UIWindow : Behavior
	{
		/// <summary>
		/// Destroyed when popped (windows made by CreateAndShowWindow); kept for reuse otherwise
		/// </summary>
		public bool destroyWhenClosed { get; set; }

		/// <summary>
		/// Places a child showing the text in the window, as its prefab would hold it
		/// </summary>
		public GameObject AddText(string objectName, string text)
		{
			GameObject child = new GameObject(objectName);
			child.transform.SetParent(transform, false);
			child.AddComponent<Text>().text = text;
			return child;
		}
	}
}
