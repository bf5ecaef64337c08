/*
 * Tints this glass layer's material by the current darkness and re-renders its reflection probe
 * when colors change. Both handlers are hooked to the color and time managers on first spawn.
 */
using UnityEngine;

namespace BellaLix
{
    public class GlassPlanetSurfaceLayer : PlanetSurfaceLayer
    {
        [SerializeField, NotNull]
        protected MeshRenderer _meshRenderer;

        [SerializeField, NotNull]
        protected ReflectionProbe _reflectionProbe;

        protected void OnColorsChanged()
        {
            _reflectionProbe.RenderProbe();
        }

        protected void OnTimeChanged()
        {
            UpdateColors();
        }

        protected void UpdateColors()
        {
            // A darknessScale of 0 gives white, 1 gives black and 0.5 a mid gray. Color.Lerp
            // clamps values outside 0..1.
            Color color = Color.Lerp(Color.white, Color.black, Singleton<TemporalEffectsManager>.instance.darknessScale);
            _meshRenderer.material.SetColor("_Color", color);
        }

        public override void OnFirstSpawn()
        {
            base.OnFirstSpawn();
            Singleton<ColorSystem.ColorManager>.instance.OnColorsChanged += OnColorsChanged;
            Singleton<TemporalSystem.TemporalManager>.instance.OnTimeChanged += OnTimeChanged;
        }
    }
}
