// The host's part, one command a line: what Unity's scenes, inspector, touch input, physics and animation would do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Runs the host's commands against the game by reflection. A Type.member path means that member on
/// the live component of that type. Values arrive as JSON and are converted to the member's or
/// parameter's declared type. Each result is turned back into one readable line.
/// </summary>
public class HostCommands
{
	/// <summary>
	/// Private and static members are reachable as well. MemberOf still walks base types itself,
	/// because a private field declared on a base class is not returned when looking it up on a
	/// derived type.
	/// </summary>
	const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
	/// <summary>
	/// TypeNamed searches these in this order and takes the first type whose simple name matches,
	/// so a game script outranks a same-named UI or engine type.
	/// </summary>
	static readonly Assembly[] m_Assemblies = { typeof(IntroController).Assembly, typeof(UILabel).Assembly, typeof(GameObject).Assembly };

	/// <summary>Registers the scenes and loads "Intro", as Unity starts the game.</summary>
	public void Start()
	{
		Engine.RegisterScene("Intro", () => Engine.CreateSceneRoot(typeof(IntroController)));
		// the lobby scene's inspector names the race scene its start button loads; the mission lines' grid lies in the
		// mission list (which UIEvent_Mission shows and hides in place of the car choice)
		Engine.RegisterScene("Lobby", () =>
		{
			LobbyController lobby = (LobbyController)Engine.CreateSceneRoot(typeof(LobbyController));
			lobby.m_GameScene = "TrackRace";
			lobby.m_UIMission.m_UIGridMission.transform.SetParent(lobby.m_UIMission.m_MissionListObject.transform, false);
		});
		Engine.RegisterScene("TrackRace", () => Engine.CreateSceneRoot(typeof(TrackRace)));
		// the infinity scene's inspector: a car spawn point, and the track's groups of blocks (a start block, then
		// straights and jumps) with how many blocks each group gives and their weights
		Engine.RegisterScene("InfinityRace", () =>
		{
			TrackManager track = ((InfinityRace)Engine.CreateSceneRoot(typeof(InfinityRace))).m_TrackManager;
			new GameObject("P1").transform.SetParent(track.transform.Find("SpawnPoint"), false);
			track.m_FrontSpawnCount = 2;
			// SetValue parses the text as JSON into the field's own declared type, which also
			// reaches fields that are not public.
			SetValue(MemberOf(typeof(TrackManager), "m_TrackOder"), track, "[1,1000]");
			SetValue(MemberOf(typeof(TrackManager), "m_TrackSelectList"), track, "[{\"m_TrackLists\":[{\"m_TrackListName\":\"Start\",\"m_SelectPercent\":1}]},"
				+ "{\"m_TrackLists\":[{\"m_TrackListName\":\"Straight\",\"m_SelectPercent\":2},{\"m_TrackListName\":\"Jump\",\"m_SelectPercent\":1}]}]");
		});
		Engine.LoadScene("Intro");
	}

	/// <summary>Runs one command and returns what it did.</summary>
	public string Execute(string line)
	{
		List<string> words = Split(line);
		if (words.Count == 0)
			return string.Empty;
		List<string> args = words.GetRange(1, words.Count - 1);
		// Script exceptions recorded while the command runs are counted afterwards, e.g. two new
		// ones append " (2 script exception(s))".
		int exceptionsBefore = Engine.Exceptions.Count;
		string result;
		try
		{
			result = Run(words[0], args);
		}
		catch (TargetInvocationException e)
		{
			// A TargetInvocationException wraps the script's own exception from a reflected call.
			// It is recorded with the others, so it is counted in the suffix too. Any other
			// failure, such as a missing argument, an unknown type or bad JSON, becomes "error: "
			// and its message.
			Engine.Exceptions.Add(e.InnerException);
			result = "exception: " + e.InnerException;
		}
		catch (Exception e)
		{
			result = "error: " + e.Message;
		}
		if (Engine.Exceptions.Count > exceptionsBefore)
			result += " (" + (Engine.Exceptions.Count - exceptionsBefore) + " script exception(s))";
		return result;
	}

	string Run(string command, List<string> args)
	{
		switch (command)
		{
			case "load":
				Engine.LoadScene(args[0]);
				return "loaded " + args[0];
			case "frames":
				return Frames(int.Parse(args[0]));
			case "seconds":
				// Seconds become a count of fixedDeltaTime steps. For 1 second at 0.02, 1/0.02 is
				// 50, and 50 minus 0.001 rounds up to 50. Without the 0.001, a float result like
				// 50.0000008 would round up to 51.
				return Frames((int)Math.Ceiling(float.Parse(args[0]) / Time.fixedDeltaTime - 0.001f));
			case "call":
				return Call(args);
			case "set":
			{
				object target;
				MemberInfo member = Member(args[0], out target);
				// The value is all remaining words joined by single spaces, so JSON that Split cut
				// apart at spaces is put back together.
				return args[0] + " = " + Show(SetValue(member, target, string.Join(" ", args.Skip(1))));
			}
			case "get":
				return args[0] + " = " + Show(Read(args[0]));
			case "add":
				return Add(args);
			case "press":
				// The name's object is made if none exists. DontRequireReceiver keeps a message to
				// an object without a handler from failing.
				Named(args[0]).SendMessage("OnPress", bool.Parse(args[1]), SendMessageOptions.DontRequireReceiver);
				return (bool.Parse(args[1]) ? "pressed " : "released ") + args[0];
			case "click":
				Named(args[0]).SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
				return "clicked " + args[0];
			case "key":
				Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[0]));
				Engine.Frame();
				return "pressed " + args[0];
			case "trigger":
				return Trigger(args);
			case "collide":
			{
				Component a = Live(TypeNamed(args[0]));
				Component b = Live(TypeNamed(args[1]));
				// Only the first object receives OnCollisionEnter; the second gets nothing.
				a.gameObject.SendMessage("OnCollisionEnter", new Collision(b.gameObject), SendMessageOptions.DontRequireReceiver);
				return args[0] + " collided with " + args[1];
			}
			case "anim":
				Named(args[0]).GetComponent<Animator>().Play(args[1]);
				return args[0] + " plays " + args[1];
			case "labels":
				return Labels(args.Count > 0 ? Live(TypeNamed(args[0])).transform : null);
			default:
				return "unknown command " + command;
		}
	}

	string Frames(int count)
	{
		string scene = Engine.SceneName;
		int ran = 0;
		// The loop stops early on quit or on a scene change. The reply reports the frames actually
		// run, and the new scene's name if it changed.
		while (ran < count && !Engine.QuitRequested && Engine.SceneName == scene)
		{
			Engine.Frame();
			ran++;
		}
		string result = "ran " + ran + " frames, time " + Time.time.ToString("0.00");
		if (Engine.SceneName != scene)
			result += ", scene " + Engine.SceneName + " loaded";
		return result;
	}

	string Call(List<string> args)
	{
		Type type = TypeNamed(args[0]);
		Component target = Live(type);
		List<string> values = args.GetRange(2, args.Count - 2);
		// The first method of that name is taken that accepts the given number of words, with
		// every remaining parameter optional. Missing arguments take their defaults, e.g. Foo(int
		// a, bool b = false) called with "3" gets 3 and false.
		MethodInfo method = type.GetMethods(Members).First(m => m.Name == args[1] && m.GetParameters().Length >= values.Count
			&& m.GetParameters().Skip(values.Count).All(p => p.IsOptional));
		ParameterInfo[] ps = method.GetParameters();
		object[] converted = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
			converted[i] = i < values.Count ? FromWord(values[i], ps[i].ParameterType) : ps[i].DefaultValue;
		object result = method.Invoke(method.IsStatic ? null : target, converted);
		// An IEnumerator result is started as a coroutine on the target, e.g. "call CarWay Reset".
		if (result is IEnumerator)
			((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
		return "called " + args[0] + "." + args[1] + (method.ReturnType == typeof(void) ? string.Empty : " = " + Show(result));
	}

	// Scene objects hold just the components given (they hand out no others), wired like the scene's
	string Add(List<string> args)
	{
		// The form is Owner/child/child..., where Owner is a type name or @objectName. A path
		// without a slash makes Substring throw.
		int slash = args[0].IndexOf('/');
		string owner = args[0].Substring(0, slash);
		Transform t = owner.StartsWith("@") ? Named(owner.Substring(1)).transform : Live(TypeNamed(owner)).transform;
		bool made = false;
		foreach (string part in args[0].Substring(slash + 1).Split('/'))
		{
			// Each segment reuses an existing child of that name or makes one. Only the last
			// segment decides "made", so an existing leaf keeps its active state while Fill runs.
			Transform child = t.Cast<Transform>().FirstOrDefault(c => c.name == part);
			made = child == null;
			if (made)
			{
				child = new GameObject(part).transform;
				child.SetParent(t, false);
			}
			t = child;
		}
		// a new object wakes once its fields are set, as a scene's object does
		if (made)
			t.gameObject.SetActive(false);
		Fill(t.gameObject, args.Skip(1));
		if (made)
			t.gameObject.SetActive(true);
		return "added " + args[0] + (args.Count > 1 ? " with " + string.Join(", ", args.Skip(1)) : string.Empty);
	}

	// A trigger collider with that tag and components (fields given as Component.field=json) enters the object.
	string Trigger(List<string> args)
	{
		Component target = args[0].StartsWith("@") ? Named(args[0].Substring(1)).transform : Live(TypeNamed(args[0]));
		GameObject go = new GameObject("Trigger");
		// The trigger stays inactive while its tag, collider and Fill components are set, and
		// wakes only once they are all in place.
		go.SetActive(false);
		go.tag = args[1];
		go.transform.position = target.transform.position;
		Collider collider = (Collider)Engine.AddSceneComponent(go, typeof(BoxCollider));
		collider.isTrigger = true;
		Fill(go, args.Skip(2));
		go.SetActive(true);
		// a track's trigger has long started when the car reaches it
		Engine.StartNew(go.GetComponents<Component>());
		// Both Enter and Stay are sent once, so scripts acting on either one see the collider.
		target.gameObject.SendMessage("OnTriggerEnter", collider, SendMessageOptions.DontRequireReceiver);
		target.gameObject.SendMessage("OnTriggerStay", collider, SendMessageOptions.DontRequireReceiver);
		return "trigger (" + args[1] + ") entered " + args[0];
	}

	// Components (Component or Component.field=json) on a scene object, wired like the scene's
	static void Fill(GameObject go, IEnumerable<string> specs)
	{
		foreach (string spec in specs)
		{
			int dot = spec.IndexOf('.');
			Type type = TypeNamed(dot < 0 ? spec : spec.Substring(0, dot));
			// An existing component of the type is reused, so "BoostEvent.m_UseBoost=true
			// BoostEvent.m_BoostOffTime=2" sets two fields on one component.
			Component c = go.GetComponent(type) ?? Engine.AddSceneComponent(go, type);
			if (dot < 0)
				continue;
			int eq = spec.IndexOf('=');
			SetValue(MemberOf(type, spec.Substring(dot + 1, eq - dot - 1)), c, spec.Substring(eq + 1));
		}
	}

	string Labels(Transform under)
	{
		StringBuilder sb = new StringBuilder();
		foreach (UILabel label in Engine.AllComponents.OfType<UILabel>())
		{
			// IsChildOf is true for the root itself, so its own label is listed too.
			if (under != null && !label.transform.IsChildOf(under))
				continue;
			// Newlines are escaped so each label stays on one line of the reply.
			sb.Append(label.name).Append(": ").Append(label.text.Replace("\n", "\\n")).Append(label.gameObject.activeInHierarchy ? string.Empty : " (inactive)").Append('\n');
		}
		return sb.ToString().TrimEnd('\n');
	}

	static List<string> Split(string line)
	{
		List<string> words = new List<string>();
		StringBuilder word = new StringBuilder();
		bool quoted = false;
		bool any = false;
		foreach (char ch in line.Trim())
		{
			// Quotes switch whitespace splitting off and stay in the word. So a quoted "x y" is
			// one word that still parses as a JSON string. An unclosed quote keeps the rest of the
			// line as one word.
			if (ch == '"')
				quoted = !quoted;
			if (char.IsWhiteSpace(ch) && !quoted)
			{
				if (any)
					words.Add(word.ToString());
				word.Clear();
				any = false;
				continue;
			}
			word.Append(ch);
			any = true;
		}
		if (any)
			words.Add(word.ToString());
		return words;
	}

	static Type TypeNamed(string name)
	{
		foreach (Assembly a in m_Assemblies)
		{
			Type t = a.GetTypes().FirstOrDefault(x => x.Name == name);
			if (t != null)
				return t;
		}
		throw new ArgumentException("no type " + name);
	}

	/// <summary>The scene's live component of that type, an active one first, the newest first: a script's own
	/// (the spawned car's VehicleParent, the top message box) before a blank that the scene's wiring made earlier.</summary>
	static Component Live(Type type)
	{
		List<Component> all = Engine.AllComponents.Where(c => type.IsInstanceOfType(c)).ToList();
		Component found = all.LastOrDefault(c => c.gameObject.activeInHierarchy) ?? all.LastOrDefault();
		if (found == null)
			throw new ArgumentException("no live " + type.Name);
		return found;
	}

	/// <summary>The live object of that name, made if none (as the tapped button would be).</summary>
	static GameObject Named(string name)
	{
		// The first Transform of that name is taken, whether active or not.
		Component found = Engine.AllComponents.FirstOrDefault(c => c is Transform && c.name == name);
		if (found == null && name.Contains("."))
		{
			// Type.member...: the object that path reads, e.g. one line of a list, UIEvent_Mission.m_TimeMissionList.2
			object value = Read(name);
			// A path whose value is neither a GameObject nor a Component fails this cast.
			return value as GameObject ?? ((Component)value).gameObject;
		}
		return found != null ? found.gameObject : new GameObject(name);
	}

	/// <summary>The value of Type.member.member...; a number picks a list's item.</summary>
	static object Read(string path)
	{
		int dot = path.LastIndexOf('.');
		int index;
		// A trailing number indexes the list read from the shorter path, e.g.
		// UIEvent_Mission.m_TimeMissionList.2 reads the list, then item 2. Member cannot end on a
		// number, because it would look for a member name after it.
		if (int.TryParse(path.Substring(dot + 1), out index))
			return ((IList)Read(path.Substring(0, dot)))[index];
		object target;
		MemberInfo member = Member(path, out target);
		return ValueOf(member, target);
	}

	// Type.member, or Type.member.member... through the values on the way (a number picks a list's item)
	static MemberInfo Member(string path, out object target)
	{
		string[] parts = path.Split('.');
		Type type = TypeNamed(parts[0]);
		MemberInfo member = MemberOf(type, parts[1]);
		// A static member is read with no target; any other member needs the live component of the
		// type.
		bool isStatic = member is FieldInfo ? ((FieldInfo)member).IsStatic : ((PropertyInfo)member).GetGetMethod(true).IsStatic;
		target = isStatic ? null : Live(type);
		for (int i = 2; i < parts.Length; i++)
		{
			target = ValueOf(member, target);
			int index;
			// A number part indexes the list and moves on to the next part. Otherwise i is stepped
			// back so the same part is used as the member name. For A.m_List.2.m_Name this yields
			// m_Name with target item 2.
			if (target is IList && int.TryParse(parts[i], out index))
				target = ((IList)target)[index];
			else
				i--;
			member = MemberOf(target.GetType(), parts[++i]);
		}
		return member;
	}

	static object ValueOf(MemberInfo member, object target)
	{
		return member is FieldInfo ? ((FieldInfo)member).GetValue(target) : ((PropertyInfo)member).GetValue(target);
	}

	static object SetValue(MemberInfo member, object target, string json)
	{
		// The converted value is returned so the reply shows what was stored.
		object value = FromJson(JsonDocument.Parse(json).RootElement, TypeOf(member));
		if (member is FieldInfo)
			((FieldInfo)member).SetValue(target, value);
		else
			((PropertyInfo)member).SetValue(target, value);
		return value;
	}

	static MemberInfo MemberOf(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			// Within one type a field is tried before a property.
			MemberInfo m = (MemberInfo)t.GetField(name, Members) ?? t.GetProperty(name, Members);
			if (m != null)
				return m;
		}
		throw new ArgumentException("no member " + name + " in " + type.Name);
	}

	static Type TypeOf(MemberInfo member)
	{
		return member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
	}

	static object FromWord(string word, Type type)
	{
		// Strings and @references are re-serialized as JSON strings with their quotes stripped, so
		// bare words work. Enums take a bare name. Anything else must be JSON, e.g. 3, true or
		// [1,2].
		if (word.StartsWith("@") || type == typeof(string))
			return FromJson(JsonDocument.Parse(JsonSerializer.Serialize(word.Trim('"'))).RootElement, type);
		if (type.IsEnum)
			return Enum.Parse(type, word);
		return FromJson(JsonDocument.Parse(word).RootElement, type);
	}

	static object FromJson(JsonElement e, Type type)
	{
		if (e.ValueKind == JsonValueKind.Null)
			return null;
		// "@name" resolves through Named to a GameObject, or to that object's component of the
		// type, which is added if missing.
		if (e.ValueKind == JsonValueKind.String && e.GetString().StartsWith("@") && typeof(UnityEngine.Object).IsAssignableFrom(type))
		{
			GameObject go = Named(e.GetString().Substring(1));
			return type == typeof(GameObject) ? go : (object)go.GetComponent(type) ?? go.AddComponent(type);
		}
		if (type == typeof(string))
			return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
		if (type.IsEnum)
			return e.ValueKind == JsonValueKind.String ? Enum.Parse(type, e.GetString()) : Enum.ToObject(type, e.GetInt32());
		if (type.IsArray)
		{
			Array a = Array.CreateInstance(type.GetElementType(), e.GetArrayLength());
			int i = 0;
			foreach (JsonElement item in e.EnumerateArray())
				a.SetValue(FromJson(item, type.GetElementType()), i++);
			return a;
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			IList list = (IList)Activator.CreateInstance(type);
			foreach (JsonElement item in e.EnumerateArray())
				list.Add(FromJson(item, type.GetGenericArguments()[0]));
			return list;
		}
		// A JSON object builds a new instance and sets only the fields it names. The names must be
		// fields, since a property name leaves f null.
		if (e.ValueKind == JsonValueKind.Object && !type.IsPrimitive)
		{
			object o = Activator.CreateInstance(type);
			foreach (JsonProperty p in e.EnumerateObject())
			{
				FieldInfo f = type.GetField(p.Name, Members);
				f.SetValue(o, FromJson(p.Value, f.FieldType));
			}
			return o;
		}
		// Numbers, booleans and any other remaining types go through System.Text.Json.
		return JsonSerializer.Deserialize(e.GetRawText(), type);
	}

	static string Show(object value)
	{
		// A Unity object that compares equal to null, as a destroyed one does, shows as null.
		if (value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null))
			return "null";
		if (value is UnityEngine.Object)
			return ((UnityEngine.Object)value).name;
		// Strings are handled before IEnumerable, because a string would otherwise print as a list
		// of characters.
		if (value is string)
			return (string)value;
		if (value is DateTime)
			return ((DateTime)value).ToString("s");
		if (value is IEnumerable)
			return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Show)) + "]";
		Type type = value.GetType();
		if (type.IsClass && type.Assembly == typeof(IntroController).Assembly)
			return "{" + string.Join(", ", type.GetFields().Where(f => !f.IsStatic).Select(f => f.Name + "=" + Show(f.GetValue(value)))) + "}";
		// Invariant culture keeps decimals written with a dot, e.g. 1.5.
		return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
	}
}
