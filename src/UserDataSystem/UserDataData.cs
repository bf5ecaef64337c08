// The maker's user data's serialized form.
using Interfaces;

namespace UserDataSystem
{
	public class UserDataData : SerializedData
	{
	}
}
