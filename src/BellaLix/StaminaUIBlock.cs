/*
 * Extends a basic UI block so that its transition value, from collapsed at 0 to expanded at 1,
 * also moves and scales the stamina indicator and fades in the max, soundstones and regeneration
 * groups. The expanded offset and scale come from config on awake, defaulting to 100 and 0.5.
 */
using ResourceSystem;
using UnityEngine;
using UserInterface;

namespace BellaLix {
    public class StaminaUIBlock : BasicUIBlock {
        [SerializeField, NotNull] protected RectTransform _indicatorContainer;
        [SerializeField, NotNull] protected CanvasGroup _indicatorMaxGroup;
        [SerializeField, NotNull] protected CanvasGroup _soundstonesIndicatorGroup;
        [SerializeField, NotNull] protected CanvasGroup _regenerationGroup;
        [SerializeField, NotNull] protected StaminaUI _ui;
        protected float _expandedIndicatorSize;
        protected float _expandedIndicatorYOffset;
        public override float transition {
            set {
                base.transition = value;
                // transition is read back after the base setter stores it. With the default config
                // at 0.5, the indicator sits 50 units up at scale 0.75; at 1 it is 100 up at half
                // size.
                var offsetY = Mathf.Lerp(0, _expandedIndicatorYOffset, transition);
                _indicatorContainer.anchoredPosition = _indicatorContainer.anchoredPosition.SetY(offsetY);
                var scale = Mathf.Lerp(1, _expandedIndicatorSize, transition);
                _indicatorContainer.transform.localScale = _indicatorContainer.transform.localScale.SetX(scale).SetY(scale).SetZ(scale);
                _indicatorMaxGroup.alpha = transition;
                _soundstonesIndicatorGroup.alpha = transition;
                _regenerationGroup.alpha = transition;
                // Only a transition of exactly 0 resets the StaminaUI notification.
                if (transition == 0) {
                    _ui.ResetNotification();
                }
            }
        }
        protected override void AwakeBehavior() {
            base.AwakeBehavior();
            ApplyConfig();
        }
        protected override void ApplyConfig() {
            base.ApplyConfig();
            _expandedIndicatorSize = Singleton<ConfigSystem.ConfigManager>.instance.Float("stamina.ui.expandedIndicatorSize", 0.5f);
            _expandedIndicatorYOffset = Singleton<ConfigSystem.ConfigManager>.instance.Float("stamina.ui.expandedIndicatorYOffset", 100);
        }
    }
}
