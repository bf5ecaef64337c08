// Stand-in for AnalyticsSystem (the analytics service): AnalyticsManager writes each event and screen to the log and counts the hours since install.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace AnalyticsSystem
{
	public class AnalyticsManager : MonoBehaviour
	{
		protected const string installTimeKey = "analytics.installTime";

		protected static AnalyticsManager _instance;

		public static AnalyticsManager instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = FindObjectOfType<AnalyticsManager>();
				}
				if(_instance == null)
				{
					_instance = new GameObject("AnalyticsManager").AddComponent<AnalyticsManager>();
				}
				return _instance;
			}
		}

		public float hoursSinceInstall
		{
			get
			{
				if(!PlayerPrefs.HasKey(installTimeKey))
				{
					PlayerPrefs.SetString(installTimeKey, DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture));
				}
				var installTime = new DateTime(long.Parse(PlayerPrefs.GetString(installTimeKey), CultureInfo.InvariantCulture), DateTimeKind.Utc);
				return (float) (DateTime.UtcNow - installTime).TotalHours;
			}
		}

		public void LogEvent(string name, List<Parameter> parameters = null)
		{
			string text = parameters == null ? "" : " " + string.Join(", ", parameters.Select(parameter => parameter.ToString()));
			Debug.Log("[Analytics] event " + name + text);
		}

		public void LogScreen(string name)
		{
			Debug.Log("[Analytics] screen " + name);
		}
	}
}
