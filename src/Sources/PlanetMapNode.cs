/*
 * Planet map node with a fixed body size. After base initialization it colors its body from the
 * resource. On selection it hides any level start UI, then after a configured delay shows the
 * start UI for the matching path planet if this node is still selected. Unselect hides that UI
 * again.
 */
using UnityEngine;
using DG.Tweening;
using Gamelogic.Extensions;
using MapSystem;
using RSG;
using ConductorSystem;
using AudioSystem;
using RendererSystem;
using AdvancedInspector;
using LoopSystem;
using ParallaxSystem;
using ResourceSystem;
using ConfigSystem;

namespace BellaLix
{
    public class PlanetMapNode : CelestialMapNode
    {
        public MapPlanetResource planetResource
        {
            get
            {
                return resource as MapPlanetResource;
            }
        }

        /// <summary>
        /// Fixed rather than configured. With the default padding 0.2, children's orbit range
        /// narrows to exactly 0.8.
        /// </summary>
        protected override float _bodySize
        {
            get
            {
                return 0.6f;
            }
        }

        protected PlanetMapNodeBody _body;

        protected float _showStartUIDelayDuration;

        public override void Initialize(MapNodeResource resource)
        {
            base.Initialize(resource);

            _body.color1 = resource.color1;
            _body.color2 = resource.color2;
        }

        public override void OnSelected()
        {
            base.OnSelected();

            // The resource is expected to be a MapPlanetResource.
            MapPlanetResource planetResource = _resource as MapPlanetResource;
            Singleton<LevelManager>.instance.HideCurrentLevelStartUI();
            // Example: with the default 1.5 s, the selection check runs 1.5 s after selection, so
            // a node unselected meanwhile shows nothing.
            DOVirtual.DelayedCall(_showStartUIDelayDuration, () =>
            {
                if (Singleton<MapManager>.instance.selectedNode == this)
                {
                    // Looks up the path node by the same id; a node of another type makes the cast
                    // throw.
                    Singleton<LevelManager>.instance.ShowLevelStartUI(((PathPlanetNode)OdysseyPathManager.instance.GetNode(planetResource.id)).planetResource);
                }
            });
        }

        public override void Unselect()
        {
            base.Unselect();
            // Hides the start UI even if the delayed call has not fired yet; its selection check
            // then keeps it hidden.
            Singleton<LevelManager>.instance.HideCurrentLevelStartUI();
        }

        protected override void SpawnBody()
        {
            _body = Singleton<PoolManager>.instance.SpawnAndAttach<PlanetMapNodeBody>("Map/Bodies/Planet", _bodyContainer);
        }

        protected override void ReclaimBody()
        {
            Singleton<PoolManager>.instance.Reclaim(_body);
            _body = null;
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();
            ApplyConfig();
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();
            _showStartUIDelayDuration = Singleton<ConfigManager>.instance.Float("map.node.planet.showStartUIDelayDuration", 1.5f);
        }
    }
}
