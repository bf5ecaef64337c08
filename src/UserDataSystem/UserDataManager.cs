// The maker's user data manager: tells listeners whenever user data was saved.
using System;

namespace UserDataSystem
{
	public class UserDataManager : Singleton<UserDataManager>
	{
		public event Action OnChanged;

		internal void NotifyChanged()
		{
			if (OnChanged != null)
			{
				OnChanged();
			}
		}
	}
}
