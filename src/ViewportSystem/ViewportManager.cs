/*
 * Holds the rig transform that carries the main camera and can restore it to a default pose read
 * from config. It also animates a blur value between 0 and 1, returning promises. Awake reads
 * config first, then parents Camera.main under the rig keeping its local offsets, and only then
 * applies the default pose.
 */
using AdvancedInspector;
using ConfigSystem;
using InBetween;
using RSG;
using UnityEngine;

namespace ViewportSystem
{
	/// <summary>
	/// The viewport: the rig carrying the main camera that screens move around, and the camera's blur.
	/// </summary>
	public class ViewportManager : Singleton<ViewportManager>
	{
		[SerializeField] [NotNull] protected Transform _viewport;

		protected Fade _blur = new Fade();
		protected float _blurAnimationDuration;
		protected Vector3 _defaultPosition;
		protected Vector3 _defaultRotation;

		public Transform viewport => _viewport;

		[Inspect]
		public Vector3 position
		{
			get { return _viewport.localPosition; }
			set { _viewport.localPosition = value; }
		}

		/// <summary>
		/// Euler angles in degrees.
		/// </summary>
		[Inspect]
		public Vector3 rotation
		{
			get { return _viewport.localRotation.eulerAngles; }
			// Setting goes through Quaternion.Euler, so reading back can give equivalent but
			// different angles, such as -90 read as 270.
			set { _viewport.localRotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// The main camera's blur, 0 (sharp) to 1.
		/// </summary>
		[Inspect]
		public float blur => _blur.value;

		[Inspect]
		public void ResetView()
		{
			position = _defaultPosition;
			rotation = _defaultRotation;
		}

		public IPromise AnimateMainCameraBlur()
		{
			return _blur.To(1.0f, _blurAnimationDuration);
		}

		public IPromise AnimateMainCameraUnblur()
		{
			return _blur.To(0.0f, _blurAnimationDuration);
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			ApplyConfig();

			// Without a camera tagged as main, only the rig moves and nothing is reparented.
			if(Camera.main != null)
			{
				Camera.main.transform.SetParent(_viewport, false);
			}

			ResetView();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_blurAnimationDuration = Singleton<ConfigManager>.instance.Float("viewport.blurAnimationDuration", 0.5f);
			_defaultPosition = Singleton<ConfigManager>.instance.Vector3("viewport.defaultPosition", Vector3.zero);
			_defaultRotation = Singleton<ConfigManager>.instance.Vector3("viewport.defaultRotation", Vector3.zero);
		}
	}
}
