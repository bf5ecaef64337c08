/*
 * Full-screen loading cover. Show fades the background in, frees unused assets and forces garbage
 * collection while the screen is covered, then fades in the loading text after a delay and pulses
 * it endlessly. Hide fades the text out over a time scaled by its current alpha, then fades the
 * background and deactivates it. Each channel reuses one Between sequence that is killed and reset
 * before each use, so a new call replaces whatever that channel was running. Show's promise
 * resolves after collection; Hide's resolves when the text fade ends.
 */
using System;
using AdvancedInspector;
using ConfigSystem;
using DG.Tweening;
using InBetween;
using RendererSystem;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BellaLix
{
    public class LoadingManager : Singleton<LoadingManager>
    {
        [SerializeField]
        [NotNull]
        protected LinearGradientRenderer _backgroundRenderer;
        [SerializeField]
        [NotNull]
        protected Text _loadingText;
        protected float _hideDuration;
        protected float _showDuration;
        protected float _textMaxAlpha;
        protected float _textMinAlpha;
        protected float _textPulseAnimationDelay;
        protected float _textPulseAnimationDuration;
        protected float _textShowHideDuration;

        /// <summary>
        /// One sequence per channel; KillAndReset stops the running tween before new steps are
        /// appended.
        /// </summary>
        protected Between _backgroundAlphaTween = new Between();
        protected Between _loadingTextAlphaTween = new Between();

        [Inspect]
        public float backgroundAlpha
        {
            get
            {
                // Tweened between 0 when hidden and 1 when covering.
                return _backgroundRenderer.alphaScale;
            }
            set
            {
                _backgroundRenderer.alphaScale = value;
            }
        }

        [Inspect]
        public float loadingTextAlpha
        {
            get
            {
                return _loadingText.color.a;
            }
            set
            {
                // The alpha is clamped to 0 to 1 before writing.
                _loadingText.color = _loadingText.color.SetA(Mathf.Clamp01(value));
            }
        }

        [Inspect]
        public IPromise Show(float afterDelay = 0.0f)
        {
            // Activated before the fade so it is visible from the first frame; Hide deactivates it
            // at the end.
            _backgroundRenderer.gameObject.SetActive(true);

            return _backgroundAlphaTween.KillAndReset()
                .AppendInterval(afterDelay)
                .Append(DOTween.To(() => backgroundAlpha, x => backgroundAlpha = x, 1.0f, _showDuration))
                .Promise()
                .Then(() =>
                {
                    // Integer division by 1048576 gives whole megabytes; example: 52428800 bytes
                    // logs 50.
                    LogE.Log(this, "Triggering resources unloading... Total memory (mb):", (GC.GetTotalMemory(false) / 1048576));
                    // Runs only once the cover is fully opaque, so any stall is hidden.
                    Resources.UnloadUnusedAssets();
                    LogE.Log(this, "Resources unloaded. Total memory (mb):", (GC.GetTotalMemory(false) / 1048576));
                    LogE.Log(this, "Triggering garbage collection... Total memory (mb):", (GC.GetTotalMemory(false) / 1048576));
                    GC.Collect();
                    LogE.Log(this, "Garbage collected. Total memory (mb):", (GC.GetTotalMemory(false) / 1048576));

                    _loadingTextAlphaTween.KillAndReset()
                        .AppendInterval(_textPulseAnimationDelay)
                        .Append(DOTween.To(() => loadingTextAlpha, x => loadingTextAlpha = x, _textMaxAlpha, _textShowHideDuration))
                        .Promise()
                        .Then(() =>
                        {
                            // Each yoyo leg is half the pulse. Example: 1.0 gives 0.5 s from max
                            // to min and 0.5 s back.
                            float duration = _textPulseAnimationDuration / 2.0f;

                            // -1 loops forever; Yoyo reverses direction on each loop, until the
                            // next KillAndReset.
                            _loadingTextAlphaTween.KillAndReset()
                                .Append(DOTween.To(() => loadingTextAlpha, x => loadingTextAlpha = x, _textMinAlpha, duration))
                                .SetLoops(-1, LoopType.Yoyo);
                        });
                });
        }

        [Inspect]
        public IPromise Hide()
        {
            // Lower current alpha means a shorter fade. Example with max 0.75 and 0.5 s: alpha
            // 0.75 gives 0.5 s, 0.35 gives 0.3 s, and 0 gives 0.125 s. Lerp clamps t to 0 to 1.
            float duration = Mathf.Lerp(_textShowHideDuration, 0.0f, _textMaxAlpha - loadingTextAlpha);

            return _loadingTextAlphaTween.KillAndReset(false)
                .Append(DOTween.To(() => loadingTextAlpha, x => loadingTextAlpha = x, 0.0f, duration))
                .Promise()
                .Then(() =>
                {
                    // The background fades only after the text is gone; the returned promise does
                    // not wait for this.
                    _backgroundAlphaTween.KillAndReset()
                        .Append(DOTween.To(() => backgroundAlpha, x => backgroundAlpha = x, 0.0f, _hideDuration))
                        .Promise()
                        .Then(() =>
                        {
                            // Deactivated only after reaching full transparency.
                            _backgroundRenderer.gameObject.SetActive(false);
                        });
                });
        }

        protected override void AwakeBehavior()
        {
            base.AwakeBehavior();

            ApplyConfig();
        }

        protected override void ApplyConfig()
        {
            base.ApplyConfig();

            _hideDuration = Singleton<ConfigManager>.instance.Float("loading.hideDuration", 1.0f);
            _showDuration = Singleton<ConfigManager>.instance.Float("loading.showDuration", 0.5f);
            _textMaxAlpha = Singleton<ConfigManager>.instance.Float("loading.textMaxAlpha", 0.75f);
            _textMinAlpha = Singleton<ConfigManager>.instance.Float("loading.textMinAlpha", 0.35f);
            _textPulseAnimationDelay = Singleton<ConfigManager>.instance.Float("loading.textPulseAnimationDelay", 0.5f);
            _textPulseAnimationDuration = Singleton<ConfigManager>.instance.Float("loading.textPulseAnimationDuration", 1.0f);
            _textShowHideDuration = Singleton<ConfigManager>.instance.Float("loading.textShowHideDuration", 0.5f);
        }
    }
}
