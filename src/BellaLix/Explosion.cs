/*
 * Plays a pooled two-colour particle burst. Play starts both particle systems and tweens progress
 * from 0 to 1 over the configured duration, then stops the systems when that tween's promise
 * resolves. A second Play kills the running tween and restarts progress from 0. OnReclaim kills
 * the tween and stops the systems, so a reused explosion starts idle.
 */
using AdvancedInspector;
using ConfigSystem;
using DG.Tweening;
using InBetween;
using RSG;
using UnityEngine;

namespace BellaLix
{
	// A burst of particles in two colours; Play resolves once the burst is over.
	public class Explosion : PooledBehavior
	{
		[SerializeField, NotNull]
		protected ParticleSystem _primaryParticles;

		[SerializeField, NotNull]
		protected ParticleSystem _secondaryParticles;

		protected float _duration;
		protected Between _tween = new Between();

		[Inspect]
		public float progress { get; protected set; }

		public void SetColors(Color primaryColor, Color secondaryColor)
		{
			// main is a struct accessor whose setters write through to the particle system, so
			// setting the local copy is enough.
			var primaryMain = _primaryParticles.main;
			primaryMain.startColor = primaryColor;

			var secondaryMain = _secondaryParticles.main;
			secondaryMain.startColor = secondaryColor;
		}

		[Inspect]
		public IPromise Play()
		{
			progress = 0f;
			_primaryParticles.Play();
			_secondaryParticles.Play();

			return _tween
				.KillAndReset()
				.Append(DOTween.To(() => progress, x => progress = x, 1f, _duration))
				.Promise()
				.Then(() => {
					_primaryParticles.Stop();
					_secondaryParticles.Stop();
				});
		}

		public override void OnReclaim()
		{
			base.OnReclaim();

			_tween.KillAndReset();
			_primaryParticles.Stop();
			_secondaryParticles.Stop();
			progress = 0f;
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			// The duration is read when the behaviour is awoken and stays fixed for later plays.
			_duration = ConfigManager.instance.Float("explosion.duration", 2f);
		}
	}
}
