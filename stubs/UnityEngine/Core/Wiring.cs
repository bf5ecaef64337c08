// Stand-in for UnityEngine (the Unity engine): scene wiring on AddComponent, standing in for what the editor's scenes and prefabs wire: null serialized fields get child objects (colliders their owner's own object; a held button its action), empty strings/collections, new serializable instances, blank materials.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Wiring
	{
		// The objects being wired, outermost first: a field typed as one of them gets it back (the back reference a prefab wires).
		static readonly List<object> _path = new List<object>();
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
		static readonly HashSet<Type> _bases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(Collider) };

		internal static void Wire(Component c) => Under(c, () => { WireFields(c, c.GetType(), c.gameObject); WireActions(c); });

		internal static void Under(object o, Action action)
		{
			_path.Add(o);
			try { action(); }
			finally { _path.RemoveAt(_path.Count - 1); }
		}

		static FieldInfo[] Fields(Type type)
		{
			if (_fields.TryGetValue(type, out var fs)) return fs;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object) && !_bases.Contains(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Object.IsSerialized(f) && !f.FieldType.IsValueType) list.Add(f);
			return _fields[type] = list.ToArray();
		}

		static void WireFields(object target, Type type, GameObject owner)
		{
			foreach (var f in Fields(type))
			{
				if (f.GetValue(target) != null) continue;
				var v = Make(f.FieldType, f.Name, owner);
				if (v != null) f.SetValue(target, v);
			}
		}

		// The actions the editor wired to the buttons a script holds, where the code gives a button no callback: the script's public
		// method named for the field (_refillButton -> OnRefillButtonClicked, _editLoopsButton -> ShowEditLoopsUI). A copy gets them anew.
		internal static void WireActions(Component script)
		{
			foreach (var f in Fields(script.GetType()))
			{
				var button = f.GetValue(script) as Component;
				var callback = button?.GetType().GetProperty("callback", typeof(Action));
				string name = f.Name.TrimStart('_');
				if (callback == null || callback.GetValue(button) != null || !name.EndsWith("Button") || name.Length == "Button".Length) continue;
				name = char.ToUpperInvariant(name[0]) + name.Substring(1, name.Length - "Button".Length - 1);
				var method = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
					.FirstOrDefault(m => m.Name.Contains(name) && m.GetParameters().Length == 0 && m.DeclaringType.Assembly == script.GetType().Assembly);
				if (method != null) callback.SetValue(button, Delegate.CreateDelegate(typeof(Action), script, method));
			}
		}

		static object Make(Type ft, string name, GameObject owner)
		{
			if (ft == typeof(string)) return "";
			if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
			for (int i = _path.Count - 2; i >= 0; i--) if (_path[i] is Component c && ft.IsInstanceOfType(c)) return c;
			if (_path.Exists(o => o.GetType() == ft) || ft.IsAbstract || ft.IsInterface) return null;
			if (ft == typeof(GameObject)) return Child(name, owner);
			if (typeof(Component).IsAssignableFrom(ft))
			{
				if ((_bases.Contains(ft) && ft != typeof(Transform)) || ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
				// A collider sits on the object of the script that holds it, as a raycast finds the script beside what it hits.
				if (typeof(Collider).IsAssignableFrom(ft)) return owner.GetComponent(ft) ?? owner.AddComponent(ft);
				var child = Child(name, owner);
				return ft == typeof(Transform) ? child.transform : child.AddComponent(ft);
			}
			// Art the prefab names (a material): a blank placeholder.
			if (ft == typeof(Material)) return new Material((Shader)null) { name = name };
			bool serializable = ft.IsDefined(typeof(SerializableAttribute), false) && ft.Assembly != typeof(object).Assembly;
			if (!serializable || typeof(Object).IsAssignableFrom(ft) || typeof(Delegate).IsAssignableFrom(ft)
				|| ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			var o = Activator.CreateInstance(ft, true);
			Under(o, () => WireFields(o, ft, owner));
			return o;
		}

		static GameObject Child(string name, GameObject owner)
		{
			var child = new GameObject(name, owner._scene);
			child.transform.SetParentCore(owner.transform, false);
			return child;
		}
	}
}
