/*
 * Sizes the song to fill the main camera's view at the song's distance, minus a configured padding
 * fraction on each axis and capped at a configured maximum. Config is read on awake. The size is
 * then recomputed every frame and assigned to the song only when it differs.
 */
using AdvancedInspector;
using ConfigSystem;
using UnityEngine;

namespace BellaLix {
	public class GameSongAutoSize : Behavior {
		[SerializeField, NotNull] public GameSong song;

		protected Vector2 _paddingPercent;
		protected Vector2 _maxSize;

		[Inspect]
		public Vector2 computedSize {
			get {
				Camera camera = Camera.main;
				// This is the straight-line distance between camera and song, not the depth along
				// the camera's forward axis.
				float distance = (camera.transform.position - song.transform.position).magnitude;
				// Visible height at distance d is 2·d·tan(fov/2). For example, d = 10 with a 60°
				// field of view gives about 11.55, and a 16:9 aspect gives a width near 20.53.
				// Default padding (0.05, 0.1) reduces that to about (19.5, 10.4), and the default
				// cap (3, 9999) yields (3, 10.4).
				float height = 2 * distance * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
				float width = height * camera.aspect;
				Vector2 cameraSize = new Vector2(width, height);
				Vector2 cameraPadding = Vector2.Scale(cameraSize, _paddingPercent);
				Vector2 scaledSize = cameraSize - cameraPadding;
				return Vector2.Min(scaledSize, _maxSize);
			}
		}

		protected void UpdateSongSize () {
			Vector2 size = computedSize;
			if (song.size == size) {
				return;
			}
			song.size = size;
		}

		#region Behavior

		protected override void ApplyConfig () {
			base.ApplyConfig();
			_paddingPercent = ConfigManager.instance.Vector2("song.size.paddingPercent", new Vector2(0.05f, 0.1f));
			_maxSize = ConfigManager.instance.Vector2("song.size.max", new Vector2(3, 9999));
		}

		protected override void AwakeBehavior () {
			base.AwakeBehavior();
			ApplyConfig();
		}

		protected void Update () {
			UpdateSongSize();
		}

		#endregion
	}
}
