/*
 * Tints a small planet model with two colors. Setting either color pushes values into the
 * materials of the hi-fi and lo-fi planet meshes and of their atmosphere meshes. On Awake the two
 * planet mesh materials are replaced with copies, and the atmosphere brightness is read from
 * config.
 */
using AdvancedInspector;
using ConfigSystem;
using Gamelogic.Extensions;
using UnityEngine;

namespace BellaLix
{
    /// <summary>
    /// A small rendering of a planet, tinted with the planet's colors.
    /// </summary>
    public class PlanetHologram : Behavior
    {
        #region Fields

        [SerializeField, NotNull] protected MeshRenderer _hiFiAtmosphereMeshRenderer;
        [SerializeField, NotNull] protected MeshRenderer _hiFiMeshRenderer;
        [SerializeField, NotNull] protected MeshRenderer _loFiAtmosphereMeshRenderer;
        [SerializeField, NotNull] protected MeshRenderer _loFiMeshRenderer;

        protected Color _color1;
        protected Color _color2;
        protected float _atmosphereBrightness;

        #endregion

        #region Properties

        [Inspect]
        public Color color1
        {
            get
            {
                return _color1;
            }

            // Each setter re-applies every material color, so assigning both colors runs the full
            // update twice.
            set
            {
                _color1 = value;
                UpdateColors();
            }
        }

        [Inspect]
        public Color color2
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

        #endregion

        #region Protected

        /// <summary>
        /// color2 drives the atmosphere, shore and vegetation properties of the hi-fi shader.
        /// color1 drives its plane and mountain properties and the lo-fi color. Both atmosphere
        /// meshes use color1 adjusted by the configured brightness.
        /// </summary>
        protected void UpdateColors()
        {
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

        #region Behaviors

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();

            // each hologram gets its own material copies so tinting doesn't affect others
            _hiFiMeshRenderer.material = Object.Instantiate<Material>(_hiFiMeshRenderer.material);
            _loFiMeshRenderer.material = Object.Instantiate<Material>(_loFiMeshRenderer.material);

            ApplyConfig();
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();

            // Falls back to a brightness of 0.15 when the config has no value.
            _atmosphereBrightness = ConfigManager.instance.Float("map.planet.atmosphereBrightness", 0.15f);
        }

        #endregion
    }
}
