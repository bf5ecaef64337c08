// Stand-in for AnalyticsSystem (the analytics service): Parameter, one named value of an event.
using System;
using System.Globalization;

namespace AnalyticsSystem
{
	public class Parameter
	{
		public string name { get; protected set; }
		public object value { get; protected set; }

		public Parameter(string name, object value)
		{
			this.name = name;
			this.value = value;
		}

		public override string ToString()
		{
			return name + "=" + Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
