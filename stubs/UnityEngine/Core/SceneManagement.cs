// Stand-in for UnityEngine (the Unity engine): UnityEngine.SceneManagement: the one scene the host builds.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public bool isLoaded => true;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { name = "Main" };
	}
}
