// Stand-in for UnityEngine (the Unity engine): UnityEngine.SceneManagement: the one scene the host builds.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}
}
