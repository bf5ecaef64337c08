/*
 * A full-screen image effect that blits the camera image through this object's own material. Its
 * darkness amount is clamped to 0 to 1 and sent to the shader's _Darkness property.
 */
using UnityEngine;
using AdvancedInspector;

namespace BellaLix
{
	public class DarknessImageEffect : Behavior
	{
		[NotNull][SerializeField] protected Material _material;
		protected float _amount;

		[Inspect]
		public float amount
		{
			get { return _amount; }
			set {
				_amount = Mathf.Clamp01(value);
				_material.SetFloat("_Darkness", amount);
			}
		}

		protected void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			Graphics.Blit(source, destination, _material);
		}

		protected override void AwakeBehavior()
		{
			// The material is cloned before the base Awake runs. Setting amount then changes only
			// this copy, not the shared asset.
			_material = Instantiate(_material);
			base.AwakeBehavior();
		}
	}
}
