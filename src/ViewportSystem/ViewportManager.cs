using AdvancedInspector;
using ConfigSystem;
using DG.Tweening;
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

		protected float _blur;
		protected float _blurAnimationDuration;
		protected Vector3 _defaultPosition;
		protected Vector3 _defaultRotation;
		protected Between _blurTween = new Between();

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
			set { _viewport.localRotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// The main camera's blur, 0 (sharp) to 1.
		/// </summary>
		[Inspect]
		public float blur
		{
			get => _blur;
			protected set => _blur = Mathf.Clamp01(value);
		}

		[Inspect]
		public void ResetView()
		{
			position = _defaultPosition;
			rotation = _defaultRotation;
		}

		public IPromise AnimateMainCameraBlur()
		{
			return AnimateBlur(1.0f);
		}

		public IPromise AnimateMainCameraUnblur()
		{
			return AnimateBlur(0.0f);
		}

		protected IPromise AnimateBlur(float target)
		{
			return _blurTween.KillAndReset()
				.Append(DOTween.To(() => blur, x => blur = x, target, _blurAnimationDuration))
				.Promise();
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			ApplyConfig();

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
