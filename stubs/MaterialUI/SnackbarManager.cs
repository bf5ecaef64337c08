// Stand-in for MaterialUI (Unity material-design UI kit): the snackbar writes its message to the log and keeps the last one shown.
using System;
using UnityEngine;

namespace MaterialUI {
	public static class SnackbarManager {
		public static string lastMessage { get; private set; }

		static SnackbarManager() {
			Simulation.onReset += () => lastMessage = null;
		}

		public static void Show(string text) {
			lastMessage = text;
			Debug.Log("Snackbar: " + text);
		}

		public static void Show(string text, float duration, string actionName, Action onActionButtonClicked) {
			Show(text);
		}
	}
}
