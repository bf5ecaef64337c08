// Stand-in for UnityEngine (the Unity engine): UnityEngine.SceneManagement, which src imports and calls nothing from: the scene manager of the one scene the host builds.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}
