// Stand-in for MaterialUI (Unity material-design UI kit): the snackbar writes its message to the log.
using System;
using UnityEngine;

namespace MaterialUI {
	public static class SnackbarManager {
		public static void Show(string text) {
			Debug.Log("Snackbar: " + text);
		}

		public static void Show(string text, float duration, string actionName, Action onActionButtonClicked) {
			Show(text);
		}
	}
}
