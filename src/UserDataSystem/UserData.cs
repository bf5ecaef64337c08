// The maker's user data: progress kept in PlayerPrefs under its key as JSON, so it survives a restart.
using Interfaces;
using Newtonsoft.Json;
using UnityEngine;

namespace UserDataSystem
{
	public class UserData
	{
		public string key { get; protected set; }

		public virtual SerializedData Serialize()
		{
			return new UserDataData();
		}

		public virtual void Deserialize(SerializedData rawData)
		{
		}

		public void Load()
		{
			if (!PlayerPrefs.HasKey(key))
			{
				return;
			}

			Deserialize(JsonConvert.DeserializeObject<UserDataData>(PlayerPrefs.GetString(key)));
		}

		public void Save()
		{
			PlayerPrefs.SetString(key, JsonConvert.SerializeObject(Serialize()));
			Singleton<UserDataManager>.instance.NotifyChanged();
		}
	}
}
