// Stand-in for UnityEngine (the Unity engine): the inspector and component attributes scripts carry (SerializeField, ExecuteInEditMode).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
