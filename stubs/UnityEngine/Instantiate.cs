// Stand-in for the Unity engine's Instantiate (plain, not the engine): clones an object with its children and
// components as the engine's serializer would, remapping references inside the clone to the cloned objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		static readonly Assembly engine = typeof(Object).Assembly;
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
		{
			GameObject src = original as GameObject ?? (original as Component).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> pairs = new List<Component>();
			GameObject root = CloneTree(src, parent, map, pairs);
			root.name = src.name + "(Clone)";
			for (int i = 0; i < pairs.Count; i += 2)
			{
				if (pairs[i] is Behaviour b)
					((Behaviour)pairs[i + 1]).enabledFlag = b.enabledFlag;
				CopyFields(pairs[i], pairs[i + 1], pairs[i].GetType(), map);
			}
			Transform t = root.transform;
			if (position.HasValue)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			else if (parent == null)
			{
				t.position = src.transform.position;
				t.rotation = src.transform.rotation;
			}
			SetActive(root, src.activeFlag);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> pairs)
		{
			GameObject dst = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
			Transform st = src.transform, dt = dst.transform;
			map[src] = dst;
			map[st] = dt;
			dt.lp = st.lp;
			dt.lr = st.lr;
			dt.ls = st.ls;
			dt.parentT = parent;
			parent?.children.Add(dt);
			foreach (Component c in src.components)
			{
				if (c is Transform)
					continue;
				pairs.Add(c);
				pairs.Add((Component)(map[c] = AddComponent(dst, c.GetType())));
			}
			foreach (Transform child in st.children)
				CloneTree(child.go, dt, map, pairs).activeFlag = child.go.activeFlag;
			return dst;
		}

		// Game scripts: the fields the engine serializes (public ones); the stand-ins' own types: all fields.
		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
				&& t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
			{
				bool all = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					// A public field marked NonSerialized is still copied here; Unity's serializer
					// skips it.
					if (!all && (f.IsInitOnly || !f.IsPublic || !Serialized(f.FieldType)))
						continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), all, map));
				}
			}
		}

		static bool Serialized(Type t)
		{
			if (t.IsArray)
				return Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serialized(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Assembly == engine)
				|| (t.Assembly != typeof(object).Assembly && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false));
		}

		static object CopyValue(object v, bool all, Dictionary<object, object> map)
		{
			// A null field of a Serializable class, array or list stays null in the clone here,
			// whereas Unity's serializer gives the clone a new, empty instance.
			if (v == null)
				return null;
			if (v is Object o)
				return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Assembly == engine))
				return v;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CopyValue(a.GetValue(i), all, map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					n.Add(CopyValue(e, all, map));
				return n;
			}
			if (t.Assembly == typeof(object).Assembly || !t.IsDefined(typeof(SerializableAttribute), false))
				return v;
			// The copy keeps the value's runtime type here. Unity's serializer rebuilds a
			// Serializable field by its declared type, so a derived instance comes back as the
			// base class.
			object copy = t.IsValueType ? RuntimeHelpers.GetObjectValue(v)
				: t.GetConstructor(Fields, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, t, map);
			return copy;
		}
	}
}
