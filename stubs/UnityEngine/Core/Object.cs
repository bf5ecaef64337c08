// Stand-in for UnityEngine (the Unity engine): Object, the base of engine objects: name, destroyed == null, Destroy, Instantiate (a copy with remapped references), Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		internal bool _destroyed;
		internal string _name;
		readonly int _id = ++_nextId;

		public virtual string name { get => _name; set => _name = value; }
		public override int GetHashCode() => _id;
		public override bool Equals(object other) => ReferenceEquals(this, other) || (other == null && _destroyed);
		public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

		static bool IsNull(Object o) => (object)o == null || o._destroyed;
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static void Destroy(Object obj) { if (!IsNull(obj)) Simulation.QueueDestroy(obj, 0f); }

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		/// <summary>
		/// Takes the first match of the ordered search below; Unity promises no particular order,
		/// so which object it returns there is not fixed.
		/// </summary>
		public static Object FindObjectOfType(Type type) => Find(type, false).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => Find(typeof(T), false).Cast<T>().ToArray();
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Find(typeof(T), includeInactive).Cast<T>().ToArray();

		// Scene objects in hierarchy order (roots in creation order, depth first), components in order.
		static IEnumerable<Object> Find(Type type, bool includeInactive)
		{
			foreach (var go in Simulation.SceneInOrder())
			{
				if (go._destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
					foreach (var c in go._components.ToArray())
						if (!c._destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// ---- Instantiate ----
		static readonly object Skip = new object();
		static readonly HashSet<Type> _stops = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (!(original is GameObject) && !(original is Component))
			{
				var t = original.GetType();
				var copyCtor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { t }, null);
				if (copyCtor != null)
				{
					// A type with a constructor that takes its own type is copied by calling that
					// constructor, which Unity's Instantiate does not do; the copy's fields then
					// go through none of the reference remapping below.
					var c = (Object)copyCtor.Invoke(new object[] { original });
					c._name = original._name + "(Clone)";
					return c;
				}
				var o = (Object)(t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
				map[original] = o;
				CopyFields(original, o, t, map);
				o._name = original._name + "(Clone)";
				return o;
			}
			var src = original as GameObject ?? ((Component)original).gameObject;
			var pairs = new List<(Component, Component)>();
			var copy = CopyTree(src, null, map, pairs);
			copy._name = src.name + "(Clone)";
			foreach (var (s, d) in pairs) CopyFields(s, d, s.GetType(), map);
			foreach (var (s, d) in pairs) Wiring.WireActions(d);
			Transform st = src.transform, ct = copy.transform;
			if (worldStays && parent == null) { ct._localPosition = st.position; ct._localRotation = st.rotation; }
			if (parent != null) ct.SetParentCore(parent, worldStays);
			if (position.HasValue) ct.position = position.Value;
			if (rotation.HasValue) ct.rotation = rotation.Value;
			Simulation.RefreshTree(copy);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(src.name, true);
			go._activeSelf = src._activeSelf; go.tag = src.tag; go.layer = src.layer;
			Transform st = src.transform, t = go.transform;
			if (st.GetType() != typeof(Transform)) t = go.ReplaceTransform(st.GetType());
			map[src] = go; map[st] = t; pairs.Add((st, t));
			t._localPosition = st._localPosition; t._localRotation = st._localRotation; t._localScale = st._localScale;
			if (parent != null) { t._parent = parent; parent._children.Add(t); }
			foreach (var c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)cc)._enabled = b._enabled;
				go.Attach(cc);
				map[c] = cc; pairs.Add((c, cc));
			}
			foreach (var child in st._children.ToArray()) if (!child.gameObject._destroyed) CopyTree(child.gameObject, t, map, pairs);
			return go;
		}

		static bool IsStub(Type t) => t.Assembly == typeof(Object).Assembly;
		internal static bool IsSerialized(FieldInfo f) => !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsNotSerialized
			&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

		static void CopyFields(object s, object d, Type type, Dictionary<object, object> map)
		{
			for (var t = type; t != null && t != typeof(object) && !_stops.Contains(t); t = t.BaseType)
			{
				bool all = IsStub(t);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral || (!all && !IsSerialized(f))) continue;
					var v = CopyValue(f.GetValue(s), map, all);
					if (v != Skip) f.SetValue(d, v);
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map, bool all)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Delegate) return Skip;
			if (map.TryGetValue(v, out var done)) return done;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map, all); na.SetValue(e == Skip ? null : e, i); }
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (var e in (IList)v) { var c = CopyValue(e, map, all); if (c != Skip) nl.Add(c); }
				return nl;
			}
			if (all && v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
			{
				var nd = (IDictionary)Activator.CreateInstance(t);
				map[v] = nd;
				foreach (DictionaryEntry e in dict) { var c = CopyValue(e.Value, map, all); nd[CopyValue(e.Key, map, all)] = c == Skip ? null : c; }
				return nd;
			}
			bool serializable = t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
			if (IsStub(t) || serializable)
			{
				var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				CopyFields(v, n, t, map);
				return n;
			}
			return all ? v : Skip;
		}
	}
}
