/*
 * Pooled planet visual with four renderers: a hi-fi and a lo-fi surface, each with an atmosphere.
 * Setting color1 or color2 immediately pushes both colors into all four materials. Setting size
 * scales the object uniformly. Awake gives the surface renderers their own material instances and
 * reads the atmosphere brightness from config.
 */
using AdvancedInspector;
using ConfigSystem;
using Gamelogic.Extensions;
using UnityEngine;

namespace BellaLix
{
	public class PathPlanetNodeBody : PooledBehavior
	{
		[NotNull] [SerializeField]
		protected MeshRenderer _hiFiAtmosphereMeshRenderer;
		[NotNull] [SerializeField]
		protected MeshRenderer _hiFiMeshRenderer;
		[NotNull] [SerializeField]
		protected MeshRenderer _loFiAtmosphereMeshRenderer;
		[NotNull] [SerializeField]
		protected MeshRenderer _loFiMeshRenderer;
		
		protected Color _color1;
		[Inspect]
		public virtual Color color1
		{
			get
			{
				return _color1;
			}
			set
			{
				// Each setter calls UpdateColors, so assigning both colors recolors everything
				// twice.
				_color1 = value;
				UpdateColors();
			}
		}

		protected Color _color2;
		[Inspect]
		public virtual Color color2
		{
			get
			{
				return _color2;
			}
			set
			{
				_color2 = value;
				UpdateColors();
			}
		}

		protected float _atmosphereBrightness;
		
		protected float _size = 1.0f;
		[Inspect]
		public float size
		{
			get
			{
				return _size;
			}
			set
			{
				_size = value;
				// The same value goes to all three axes.
				transform.localScale = transform.localScale.SetX(size).SetY(size).SetZ(size);
			}
		}

		#region Colors

		protected void UpdateColors()
		{
			// color2 drives the atmosphere, shore and vegetation slots. color1 drives the plains,
			// mountains and lo-fi color. Both atmosphere renderers get color1 at the configured
			// brightness.
			_hiFiMeshRenderer.material.SetColor("_AtmosphereColor", color2);
			_hiFiMeshRenderer.material.SetColor("_Shores", color2);
			_hiFiMeshRenderer.material.SetColor("_Planes", color1);
			_hiFiMeshRenderer.material.SetColor("_Mountains", color1);
			_hiFiMeshRenderer.material.SetColor("_VegetationColor", color2);
			_loFiMeshRenderer.material.SetColor("_Color", color1);
			_hiFiAtmosphereMeshRenderer.material.SetColor("_Color", color1.WithBrightness(_atmosphereBrightness));
			_loFiAtmosphereMeshRenderer.material.SetColor("_Color", color1.WithBrightness(_atmosphereBrightness));
		}
		
		#endregion
		
		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();

			// Instantiate gives this body its own copies of the two surface materials before any
			// color is written.
			_hiFiMeshRenderer.material = Instantiate(_hiFiMeshRenderer.material);
			_loFiMeshRenderer.material = Instantiate(_loFiMeshRenderer.material);

			ApplyConfig();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();
			// The default brightness is 0.15.
			_atmosphereBrightness = ConfigManager.instance.Float("path.planet.atmosphereBrightness", 0.15f);
		}
	}
}
