// Stand-in for Unity's engine (Component, Behaviour, MonoBehaviour, coroutines), not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Components hand every lookup to their game object, and MonoBehaviour coroutines run as a
	/// stack of enumerators; the frame loop resumes them after Update.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;
		internal bool m_Started;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject.m_Transform; }
		}

		public override string name
		{
			get { return m_GameObject.name; }
			set { m_GameObject.name = value; }
		}

		public string tag
		{
			// In this stub the tag is read-only, unlike Unity, where a component's tag can also be
			// set.
			get { return m_GameObject.tag; }
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (m_Awoken && gameObject.activeInHierarchy)
					Engine.Send(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		// A named method that returns no IEnumerator is just called (EmblemToggler starts void methods so).
		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Engine.Call(this, methodName, value) as IEnumerator;
			return routine != null ? StartCoroutine(routine, methodName) : null;
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because " + name + " is inactive");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			m_Coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in m_Coroutines.ToArray())
			{
				if (c.m_Name == methodName)
					c.Stop();
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_Coroutines.ToArray())
				c.Stop();
		}
	}

	public class YieldInstruction
	{
		// true while the coroutine that yielded this must wait
		internal virtual bool KeepWaiting(float since)
		{
			return false;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		readonly float m_Seconds;

		public WaitForSeconds(float seconds)
		{
			m_Seconds = seconds;
		}

		internal override bool KeepWaiting(float since)
		{
			return Time.time < since + m_Seconds - 0.0001f;
		}
	}

	/// <summary>
	/// This never holds a coroutine back, so the coroutine resumes in the next frame's coroutine
	/// pass, unlike Unity, which resumes it at the end of the same frame.
	/// </summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// This never waits either: the coroutine resumes after the next Update, unlike Unity, which
	/// resumes it right after the next FixedUpdate.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	/// <summary>
	/// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly string m_Name;
		internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();
		internal bool m_Done;
		object m_Wait;
		float m_WaitSince;
		int m_WaitFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			m_Owner = owner;
			m_Name = name;
			m_Stack.Add(routine);
		}

		internal override bool KeepWaiting(float since)
		{
			return !m_Done;
		}

		internal void Stop()
		{
			m_Done = true;
			m_Owner.m_Coroutines.Remove(this);
		}

		internal bool Ready()
		{
			if (m_Done || Engine.m_FrameCount == m_WaitFrame)
				return false;
			YieldInstruction wait = m_Wait as YieldInstruction;
			if (wait != null && wait.KeepWaiting(m_WaitSince))
				return false;
			AsyncOperation op = m_Wait as AsyncOperation;
			return op == null || op.isDone;
		}

		// Runs the coroutine up to its next yield.
		internal void Step()
		{
			while (!m_Done)
			{
				IEnumerator top = m_Stack[m_Stack.Count - 1];
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (m_Done)
					return;
				if (!more)
				{
					m_Stack.RemoveAt(m_Stack.Count - 1);
					if (m_Stack.Count == 0)
					{
						Stop();
						return;
					}
					continue;
				}
				object current = top.Current;
				IEnumerator nested = current as IEnumerator;
				if (nested != null)
				{
					m_Stack.Add(nested);
					continue;
				}
				m_Wait = current;
				m_WaitSince = Time.time;
				m_WaitFrame = Engine.m_FrameCount;
				Coroutine other = current as Coroutine;
				if (other != null && other.m_Done)
					continue;
				return;
			}
		}
	}
}
