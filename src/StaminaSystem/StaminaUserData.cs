/*
 * Persists the stamina state under the "Stamina" key. Get creates an instance and loads it, and
 * Serialize and Deserialize copy both values to and from the JSON data class.
 */
using UserDataSystem;

namespace StaminaSystem
{
	public class StaminaUserData : UserData
	{
		/// <summary>
		/// Stamina used and not yet back (0: full).
		/// </summary>
		public int staminaSpent { get; set; }

		/// <summary>
		/// These are the ticks of a UTC time: when the last stamina came back, or when stamina
		/// first dropped below the maximum.
		/// </summary>
		public long lastRegenerationTicks { get; set; }

		public StaminaUserData() : base()
		{
			key = "Stamina";
		}

		public static StaminaUserData Get()
		{
			StaminaUserData userData = new StaminaUserData();

			// If nothing has been saved yet, Load keeps the defaults of 0 spent and 0 ticks.
			userData.Load();

			return userData;
		}

		public override Interfaces.SerializedData Serialize()
		{
			StaminaUserDataData data = new StaminaUserDataData();

			data.staminaSpent = staminaSpent;
			data.lastRegenerationTicks = lastRegenerationTicks;

			return data;
		}

		public override void Deserialize(Interfaces.SerializedData rawData)
		{
			StaminaUserDataData data = rawData.Cast<StaminaUserDataData>();

			staminaSpent = data.staminaSpent;
			lastRegenerationTicks = data.lastRegenerationTicks;
		}
	}

	public class StaminaUserDataData : UserDataData
	{
		public int staminaSpent;
		public long lastRegenerationTicks;
	}
}
