/*
 * Shows or hides a target object by comparing the general.lod config value with this component's
 * level threshold.
 */
using UnityEngine;

namespace BellaLix
{
	public class LodLevel : Behavior
	{
		public float level = 999;
		public GameObject target;
		protected float _lod;

		protected void UpdateLod()
		{
			// The target is active only while the config value is strictly below level. With the
			// default level of 999 and a config default of 0, the target is shown.
			var visible = _lod < level;
			target.SetActive(visible);
		}

		protected override void Start()
		{
			base.Start();
			ApplyConfig();
		}

		protected override void ApplyConfig()
		{
			base.ApplyConfig();

			_lod = ConfigSystem.ConfigManager.instance.Float("general.lod", 0);
			UpdateLod();
		}
	}
}
