/*
 * Re-renders a reflection probe every frame, but only while the refreshEveryFrame config flag is
 * on.
 */
using UnityEngine;

namespace BellaLix
{
    public class PlanetSurfaceReflectionProbe : Behavior
    {
        [SerializeField, NotNull]
        protected ReflectionProbe _probe;

        protected bool _refreshEveryFrame;

        protected void Update()
        {
            if (_refreshEveryFrame)
            {
                _probe.RenderProbe();
            }
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();
            // Defaults to false, in which case Update never re-renders the probe.
            _refreshEveryFrame = Singleton<ConfigSystem.ConfigManager>.instance.Bool("planetSurfaceReflectionProbe.refreshEveryFrame", false);
        }
    }
}
