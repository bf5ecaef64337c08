// The maker's serialized data: plain JSON data classes; Cast converts between data classes through JSON, keeping every field.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Interfaces
{
	public class SerializedData
	{
		// JSON fields the class does not declare, kept so a later Cast to a richer class still finds them.
		[JsonExtensionData]
		protected IDictionary<string, JToken> _otherFields;

		public T Cast<T>()
		{
			if (this is T)
			{
				return (T)(object)this;
			}

			return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(this));
		}
	}
}
