/*
 * Planet body with hi-fi and lo-fi surface and atmosphere renderers. Setting either color
 * reapplies both to all four materials. color1 goes to plains, mountains, the lo-fi surface and,
 * dimmed, both atmospheres. color2 goes to the hi-fi atmosphere tint, shores and vegetation. Awake
 * gives the two surface renderers their own material copies and reads the atmosphere brightness.
 */
using UnityEngine;
using AdvancedInspector;
using ConfigSystem;
using Gamelogic.Extensions;

namespace BellaLix
{
    public class PlanetMapNodeBody : CelestialMapNodeBody
    {
        [SerializeField]
        [NotNull]
        protected MeshRenderer _hiFiAtmosphereMeshRenderer;
        [SerializeField]
        [NotNull]
        protected MeshRenderer _hiFiMeshRenderer;
        [SerializeField]
        [NotNull]
        protected MeshRenderer _loFiAtmosphereMeshRenderer;
        [SerializeField]
        [NotNull]
        protected MeshRenderer _loFiMeshRenderer;

        protected float _atmosphereBrightness;

        /// <summary>
        /// Only the setter is overridden; the getter and storage come from MapNodeBody.
        /// </summary>
        public override Color color1
        {
            set
            {
                base.color1 = value;
                UpdateColors();
            }
        }

        public override Color color2
        {
            set
            {
                base.color2 = value;
                UpdateColors();
            }
        }

        protected void UpdateColors()
        {
            _hiFiMeshRenderer.material.SetColor("_AtmosphereColor", color2);
            _hiFiMeshRenderer.material.SetColor("_Shores", color2);
            _hiFiMeshRenderer.material.SetColor("_Planes", color1);
            _hiFiMeshRenderer.material.SetColor("_Mountains", color1);
            _hiFiMeshRenderer.material.SetColor("_VegetationColor", color2);
            _loFiMeshRenderer.material.SetColor("_Color", color1);
            // Both atmospheres take color1 at the configured brightness (default 0.15).
            _hiFiAtmosphereMeshRenderer.material.SetColor("_Color", color1.WithBrightness(_atmosphereBrightness));
            _loFiAtmosphereMeshRenderer.material.SetColor("_Color", color1.WithBrightness(_atmosphereBrightness));
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();

            // Fresh copies mean SetColor in UpdateColors changes this body only, not other pooled
            // planets.
            _hiFiMeshRenderer.material = Instantiate(_hiFiMeshRenderer.material);
            _loFiMeshRenderer.material = Instantiate(_loFiMeshRenderer.material);

            // _atmosphereBrightness stays 0 until this runs, so colors set before it would dim the
            // atmospheres fully.
            ApplyConfig();
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();
            _atmosphereBrightness = Singleton<ConfigManager>.instance.Float("map.planet.atmosphereBrightness", 0.15f);
        }
    }
}
