// Stand-in for Unity's engine (UnityEngine.Object), not Unity's code: names, copies and destroys the engine's objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = string.Empty;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		// A destroyed object compares equal to null, as the scripts' "if (m_Track)" expect.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.m_Destroyed;
			bool bNull = (object)b == null || b.m_Destroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return o != null;
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && (object)o == null)
				return false;
			return this == o;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Placeholder.Copy(original, null);
		}

		public static Object Instantiate(Object original)
		{
			return Placeholder.Copy(original, null);
		}

		internal static Transform TransformOf(Object o)
		{
			GameObject go = o as GameObject;
			return go != null ? go.transform : ((Component)o).transform;
		}

		// Destruction takes effect at the end of the frame, as in Unity.
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null)
				return;
			Engine.m_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		// A scene object below a placeholder root stood at the root of the real scene: it becomes a root.
		public static void DontDestroyOnLoad(Object target)
		{
			Transform t = TransformOf(target);
			t.SetParent(null);
			t.gameObject.m_Kept = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Component c in Engine.AllComponents)
			{
				if (type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
					return c;
			}
			return null;
		}
	}
}
