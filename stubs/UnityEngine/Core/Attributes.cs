// Stand-in for UnityEngine (the Unity engine): the inspector and component attributes scripts carry (SerializeField, Space, TextArea, RequireComponent, ExecuteInEditMode).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	public abstract class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() : this(8f) { } public SpaceAttribute(float height) { this.height = height; } }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : PropertyAttribute { public readonly int minLines, maxLines; public TextAreaAttribute() : this(3, 3) { } public TextAreaAttribute(int minLines, int maxLines) { this.minLines = minLines; this.maxLines = maxLines; } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
	}
}
