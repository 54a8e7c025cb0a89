// Stand-in for Unity's engine (its player loop and scene loading), not Unity's code. The host drives it:
// it registers the scenes, runs frames and plays the physics, input and animation that Unity would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<Component> m_Components = new List<Component>();
		internal static readonly List<KeyValuePair<Object, float>> m_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> m_Scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> m_Methods = new Dictionary<string, MethodInfo>();
		static List<Component> m_AwakeQueue;
		internal static int m_FrameCount;
		internal static AsyncOperation m_Loading;
		static float m_FixedTime;

		/// <summary>Exceptions the scripts threw (Unity logs them and goes on).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>Set by Application.Quit: the host ends its loop.</summary>
		public static bool QuitRequested;

		public static string SceneName { get; private set; }

		/// <summary>Every live component, in the order they were made.</summary>
		public static IEnumerable<Component> AllComponents
		{
			get
			{
				foreach (Component c in m_Components.ToArray())
				{
					if (!c.m_Destroyed)
						yield return c;
				}
			}
		}

		public static void RegisterScene(string name, Action build)
		{
			m_Scenes[name] = build;
		}

		/// <summary>Destroys every object not kept by DontDestroyOnLoad and builds the scene (an unknown name is empty).</summary>
		public static void LoadScene(string name)
		{
			foreach (Component c in AllComponents)
			{
				if (c is Transform && c.transform.m_Parent == null && !c.gameObject.m_Kept)
					DestroyNow(c.gameObject);
			}
			SceneName = name;
			Action build;
			if (!m_Scenes.TryGetValue(name, out build))
				return;
			m_AwakeQueue = new List<Component>();
			try
			{
				build();
			}
			finally
			{
				List<Component> queue = m_AwakeQueue;
				m_AwakeQueue = null;
				foreach (Component c in queue)
					Awaken(c);
			}
		}

		/// <summary>A scene's root object holding a script, wired like a scene (see Placeholder).</summary>
		public static Component CreateSceneRoot(Type script)
		{
			GameObject go = new GameObject(script.Name);
			go.m_Placeholder = true;
			go.m_Scene = true;
			return Add(go, script, Placeholder.Wiring.Scene);
		}

		/// <summary>A component of a scene object, wired like a scene.</summary>
		public static Component AddSceneComponent(GameObject go, Type type)
		{
			return Add(go, type, Placeholder.Wiring.Scene);
		}

		/// <summary>A key pressed for the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			Input.m_KeysDown.Add(key);
		}

		/// <summary>Destroys everything and starts the clock again (a fresh start for a test).</summary>
		public static void Reset()
		{
			foreach (Component c in AllComponents)
				DestroyNow(c.gameObject);
			m_Components.Clear();
			m_DestroyQueue.Clear();
			Exceptions.Clear();
			Input.m_KeysDown.Clear();
			Resources.m_Loaded.Clear();
			PlayerPrefs.m_Values = null;
			m_Loading = null;
			QuitRequested = false;
			SceneName = null;
			m_FrameCount = 0;
			m_FixedTime = 0f;
			Time.time = 0f;
			Time.realtimeSinceStartup = 0f;
			Time.timeScale = 1f;
		}

		/// <summary>One frame: Start, FixedUpdate, Update, coroutines, LateUpdate, then destruction and scene activation.</summary>
		public static void Frame()
		{
			m_FrameCount++;
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += Time.fixedDeltaTime;
			List<Component> live = new List<Component>(AllComponents);
			StartNew(live);
			float dt = Time.deltaTime;
			for (m_FixedTime += dt; m_FixedTime >= Time.fixedDeltaTime - 0.00001f; m_FixedTime -= Time.fixedDeltaTime)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast(live, "FixedUpdate");
			}
			Time.deltaTime = dt;
			Broadcast(live, "Update");
			foreach (Component c in live)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed)
					continue;
				foreach (Coroutine co in mb.m_Coroutines.ToArray())
				{
					if (co.Ready() && mb.gameObject.activeInHierarchy)
						co.Step();
				}
			}
			Broadcast(live, "LateUpdate");
			EndOfFrame();
			Input.m_KeysDown.Clear();
		}

		/// <summary>Start for those of the components that run and have not started yet.</summary>
		public static void StartNew(IEnumerable<Component> components)
		{
			foreach (Component c in components)
			{
				if (c is MonoBehaviour && !c.m_Started && Runs(c))
				{
					c.m_Started = true;
					object r = Call(c, "Start", null);
					if (r is IEnumerator)
						((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
				}
			}
		}

		/// <summary>Destroys what is due and activates a loaded scene.</summary>
		static void EndOfFrame()
		{
			foreach (KeyValuePair<Object, float> d in m_DestroyQueue.ToArray())
			{
				if (d.Value <= Time.time + 0.0001f)
				{
					m_DestroyQueue.Remove(d);
					DestroyNow(d.Key);
				}
			}
			AsyncOperation op = m_Loading;
			if (op != null && op.allowSceneActivation)
			{
				m_Loading = null;
				op.progress = 1f;
				op.isDone = true;
				LoadScene(op.m_Scene);
			}
		}

		static bool Runs(Component c)
		{
			Behaviour b = c as Behaviour;
			return !c.m_Destroyed && c.m_Awoken && b.enabled && c.gameObject.activeInHierarchy;
		}

		static void Broadcast(List<Component> live, string message)
		{
			foreach (Component c in live)
			{
				if (c is MonoBehaviour && c.m_Started && Runs(c))
					Call(c, message, null);
			}
		}

		internal static Component Add(GameObject go, Type type, Placeholder.Wiring wiring)
		{
			foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type required = ((RequireComponent)a).m_Type;
				if (go.GetComponent(required) == null)
					Add(go, required, wiring);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (!go.m_Asset)
				m_Components.Add(c);
			if (wiring != Placeholder.Wiring.None)
				Placeholder.Wire(c, wiring);
			if (go.m_Asset)
				return c;
			if (m_AwakeQueue != null)
				m_AwakeQueue.Add(c);
			else
				Awaken(c);
			return c;
		}

		// Awake, then OnEnable, once the object is active.
		internal static void Awaken(Component c)
		{
			if (c.m_Awoken || c.m_Destroyed || !c.gameObject.activeInHierarchy)
				return;
			c.m_Awoken = true;
			if (!(c is MonoBehaviour))
				return;
			Call(c, "Awake", null);
			if (((Behaviour)c).enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy)
				Call(c, "OnEnable", null);
		}

		internal static void ActivityChanged(GameObject go, bool active)
		{
			List<Component> list = new List<Component>();
			Collect(go, list);
			foreach (Component c in list)
			{
				if (active)
				{
					if (!c.m_Awoken)
						Awaken(c);
					else if (c is MonoBehaviour && ((Behaviour)c).enabled)
						Call(c, "OnEnable", null);
				}
				else if (c is MonoBehaviour && c.m_Awoken)
				{
					if (((Behaviour)c).enabled)
						Call(c, "OnDisable", null);
					((MonoBehaviour)c).StopAllCoroutines();
				}
			}
		}

		// The components of an object and of its children that follow its activity.
		static void Collect(GameObject go, List<Component> list)
		{
			list.AddRange(go.m_Components);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				if (child.gameObject.m_Active)
					Collect(child.gameObject, list);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.m_Transform.m_Children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.m_Components.ToArray())
					DestroyComponent(c);
				go.m_Destroyed = true;
				if (go.m_Transform.m_Parent != null)
					go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				DestroyComponent(comp);
				comp.m_GameObject.m_Components.Remove(comp);
			}
			else
				obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed)
				return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && c.m_Awoken)
			{
				if (mb.enabled && c.gameObject.activeInHierarchy)
					Call(c, "OnDisable", null);
				Call(c, "OnDestroy", null);
				mb.StopAllCoroutines();
			}
			c.m_Destroyed = true;
			m_Components.Remove(c);
		}

		/// <summary>Calls a message on a component when it has one (any visibility, inherited ones too).</summary>
		internal static bool Send(Component c, string methodName, object value)
		{
			MethodInfo m = Find(c.GetType(), methodName, value);
			if (m == null)
				return false;
			Invoke(c, m, value);
			return true;
		}

		internal static object Call(Component c, string methodName, object value)
		{
			MethodInfo m = Find(c.GetType(), methodName, value);
			return m == null ? null : Invoke(c, m, value);
		}

		static object Invoke(Component c, MethodInfo m, object value)
		{
			try
			{
				return m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static MethodInfo Find(Type type, string methodName, object value)
		{
			string key = type.FullName + ":" + methodName + ":" + (value == null ? "" : value.GetType().FullName);
			MethodInfo found;
			if (m_Methods.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && found == null)
						found = m;
					else if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
						found = m;
				}
			}
			m_Methods[key] = found;
			return found;
		}
	}
}
