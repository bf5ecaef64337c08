using System;
using System.Collections.Generic;
using AdvancedInspector;
using AnalyticsSystem;
using ConfigSystem;
using UnityEngine;

namespace StaminaSystem
{
	/// <summary>
	/// The stamina that each play costs: one comes back every regeneration interval, up to the maximum,
	/// also while the game is closed; kept in user data.
	/// </summary>
	public class StaminaManager : Singleton<StaminaManager>
	{
		public delegate void StaminaChanged();

		public event StaminaChanged OnStaminaChanged;

		protected StaminaUserData _userData;
		protected int _staminaMax;
		protected float _regenerationInterval;
		protected DateTime _sessionStartTime;

		[Inspect]
		public int staminaAvailable
		{
			get { return Mathf.Max(staminaMax - _userData.staminaSpent, 0); }
		}

		[Inspect]
		public int staminaMax
		{
			get { return _staminaMax; }
		}

		/// <summary>
		/// Seconds until the next stamina comes back (0 when full).
		/// </summary>
		[Inspect]
		public float timeUntilNextRegeneration
		{
			get
			{
				if(staminaAvailable >= staminaMax) return 0.0f;

				return Mathf.Max((float) (lastRegenerationTime.AddSeconds(_regenerationInterval) - now).TotalSeconds, 0.0f);
			}
		}

		public List<Parameter> analyticsSharedParameters
		{
			get
			{
				List<Parameter> parameters = new List<Parameter>();

				parameters.Add(new Parameter("staminaAvailable", (long) staminaAvailable));
				parameters.Add(new Parameter("staminaMax", (long) staminaMax));

				return parameters;
			}
		}

		/// <summary>
		/// Real time, advancing with the game's unscaled time while it runs.
		/// </summary>
		protected DateTime now
		{
			get { return _sessionStartTime.AddSeconds(Time.unscaledTime); }
		}

		protected DateTime lastRegenerationTime
		{
			get { return new DateTime(_userData.lastRegenerationTicks, DateTimeKind.Utc); }
			set { _userData.lastRegenerationTicks = value.Ticks; }
		}

		[Inspect]
		public void Decrement()
		{
			if(staminaAvailable <= 0) return;

			// The regeneration clock starts when stamina drops below the maximum.
			if(staminaAvailable >= staminaMax)
			{
				lastRegenerationTime = now;
			}

			SetStaminaSpent(_userData.staminaSpent + 1);
		}

		[Inspect]
		public void Increment(int count)
		{
			SetStaminaSpent(Mathf.Max(_userData.staminaSpent - count, 0));
		}

		/// <summary>
		/// Fills stamina up; returns how much was added.
		/// </summary>
		[Inspect]
		public int IncrementToMax()
		{
			int amount = Mathf.Max(staminaMax - staminaAvailable, 0);
			Increment(amount);
			return amount;
		}

		protected void SetStaminaSpent(int staminaSpent)
		{
			_userData.staminaSpent = Mathf.Clamp(staminaSpent, 0, staminaMax);
			_userData.Save();

			StaminaChanged handler = OnStaminaChanged;
			if(handler != null)
			{
				handler();
			}
		}

		protected void Regenerate()
		{
			if(staminaAvailable >= staminaMax) return;

			int regenerated = 0;
			while(regenerated < _userData.staminaSpent && now >= lastRegenerationTime.AddSeconds(_regenerationInterval))
			{
				lastRegenerationTime = lastRegenerationTime.AddSeconds(_regenerationInterval);
				regenerated++;
			}

			if(regenerated > 0)
			{
				Increment(regenerated);
			}
		}

		protected void Update()
		{
			Regenerate();
		}

		protected override void AwakeBehavior()
		{
			base.AwakeBehavior();
			ApplyConfig();

			_sessionStartTime = DateTime.UtcNow.AddSeconds(-Time.unscaledTime);
			_userData = StaminaUserData.Get();
			Regenerate();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_staminaMax = Singleton<ConfigManager>.instance.Int("stamina.max", 5);
			_regenerationInterval = Singleton<ConfigManager>.instance.Float("stamina.regenerationInterval", 600.0f);
		}
	}
}
