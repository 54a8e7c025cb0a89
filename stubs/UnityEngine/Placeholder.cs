// Stand-in for Unity's engine (what its serializer and scene files would have set), not Unity's code.
// Scenes and prefabs are not written: a placeholder object hands out the components and children that the scripts
// ask of it, and its components' serialized fields are set as Unity's serializer leaves them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholder
	{
		internal enum Wiring
		{
			None,
			Prefab,		// widget and object fields get blank children; script fields stay null
			Scene		// script fields too: the scene's one instance of that script, else a new one
		}

		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static bool CanAdd(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Transform);
		}

		// Engine components and user-interface widgets, as opposed to scripts.
		static bool IsWidget(Type type)
		{
			return type.Assembly == typeof(Object).Assembly || (type.Assembly.GetName().Name == "Plugins" && type.Name.StartsWith("UI"));
		}

		internal static Transform Child(Transform parent, string name)
		{
			GameObject go = new GameObject(name, parent.gameObject.m_Asset);
			go.m_Placeholder = true;
			go.m_Scene = parent.gameObject.m_Scene;
			go.m_Transform.SetParent(parent, false);
			return go.m_Transform;
		}

		internal static void Wire(Component c, Wiring wiring)
		{
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (Serialized(f))
						f.SetValue(c, Value(c.transform, f.Name, f.FieldType, f.GetValue(c), wiring, 0));
				}
			}
		}

		static bool Serialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
		}

		static object Value(Transform owner, string name, Type type, object value, Wiring wiring, int depth)
		{
			if (type == typeof(string))
				return value ?? string.Empty;
			if (type == typeof(GameObject))
				return value ?? Child(owner, name).gameObject;
			if (type == typeof(Transform))
				return value ?? Child(owner, name);
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (value != null || !CanAdd(type))
					return value;
				if (IsWidget(type))
					return Child(owner, name).gameObject.GetComponent(type);
				if (wiring != Wiring.Scene)
					return null;
				foreach (Component c in Engine.AllComponents)
				{
					if (type.IsInstanceOfType(c))
						return c;
				}
				// a scene object of its own, below the scene's root rather than below the screen that names it first
				return Child(owner.root, name).gameObject.GetComponent(type);
			}
			// Nested values stop being filled past a depth of 4 here, while Unity's serializer
			// goes down to a depth of 10 before it stops.
			if (depth > 4)
				return value;
			if (type.IsArray)
			{
				Array a = (Array)value ?? Array.CreateInstance(type.GetElementType(), 0);
				for (int i = 0; i < a.Length; i++)
				{
					if (a.GetValue(i) == null)
						a.SetValue(Value(owner, name + i, type.GetElementType(), null, wiring, depth + 1), i);
				}
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return value ?? Activator.CreateInstance(type);
			if (value == null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				value = Activator.CreateInstance(type);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (Serialized(f))
						f.SetValue(value, Value(owner, f.Name, f.FieldType, f.GetValue(value), wiring, depth + 1));
				}
			}
			return value;
		}

		// Instantiate: a deep copy of the object, its children and its components with their field values;
		// references inside the copied hierarchy point at the copies.
		internal static Object Copy(Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<Component> made = new List<Component>();
			GameObject copy = CopyObject(source, map, made);
			copy.name = source.name + "(Clone)";
			if (parent != null)
				copy.m_Transform.SetParent(parent, false);
			foreach (KeyValuePair<object, object> p in map)
			{
				Component from = p.Key as Component;
				if (from == null || from is Transform)
					continue;
				for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					bool stub = t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Plugins";
					foreach (FieldInfo f in t.GetFields(Fields))
					{
						if (stub || Serialized(f))
							f.SetValue(p.Value, CopyValue(f.GetValue(from), map));
					}
				}
			}
			foreach (Component c in made)
				Engine.Awaken(c);
			return (Object)map[original];
		}

		static GameObject CopyObject(GameObject source, Dictionary<object, object> map, List<Component> made)
		{
			GameObject go = new GameObject(source.name);
			go.m_Placeholder = source.m_Placeholder;
			go.m_Active = source.m_Active;
			go.tag = source.tag;
			go.layer = source.layer;
			go.m_Transform.localPosition = source.m_Transform.localPosition;
			go.m_Transform.localRotation = source.m_Transform.localRotation;
			go.m_Transform.localScale = source.m_Transform.localScale;
			map[source] = go;
			map[source.m_Transform] = go.m_Transform;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_GameObject = go;
				go.m_Components.Add(cc);
				Engine.m_Components.Add(cc);
				if (c is Behaviour)
					((Behaviour)cc).m_Enabled = ((Behaviour)c).enabled;
				map[c] = cc;
				made.Add(cc);
			}
			foreach (Transform child in source.m_Transform.m_Children)
			{
				if (!child.m_Destroyed)
					CopyObject(child.gameObject, map, made).m_Transform.SetParent(go.m_Transform, false);
			}
			return go;
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null)
				return null;
			object mapped;
			if (map.TryGetValue(value, out mapped))
				return mapped;
			Type type = value.GetType();
			if (value is Object || type.IsValueType || value is string || value is Delegate)
				return value;
			if (type.IsArray)
			{
				Array a = (Array)((Array)value).Clone();
				for (int i = 0; i < a.Length; i++)
					a.SetValue(CopyValue(a.GetValue(i), map), i);
				return a;
			}
			if (value is IList && type.IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
					list.Add(CopyValue(item, map));
				return list;
			}
			// Every field of a nested serializable object is copied here, [NonSerialized] fields
			// and private fields without SerializeField included, whereas Unity's Instantiate
			// carries over only the serialized fields and leaves the rest as the constructor sets
			// them.
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(type);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(copy, CopyValue(f.GetValue(value), map));
				return copy;
			}
			return value;
		}
	}
}
