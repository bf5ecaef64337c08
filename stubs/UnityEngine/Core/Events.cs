// Stand-in for UnityEngine (the Unity engine): UnityEngine.Events, which src imports and calls nothing from: the UnityAction delegate.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
