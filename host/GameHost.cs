using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part for the game: loads the settings, starts the game server stand-in, puts the
/// boot into the scene, runs the frames and carries out the typed commands.
/// </summary>
public class GameHost
{
	public GameServer server;

	public string dataFolder;

	/// <summary>Reads the settings, starts the server stand-in unless the settings name one, and loads the boot.</summary>
	public void Start(string settingsPath)
	{
		EngineHost.Reset();
		Global.Reset();
		Language.Reset();
		Config.Load(settingsPath);
		string baseDir = Path.GetDirectoryName(Path.GetFullPath(settingsPath));
		dataFolder = Path.GetFullPath(Path.Combine(baseDir, Config.DataFolder));
		// The data folder stands for the project folder Unity runs in (the working directory, with Assets/).
		Directory.CreateDirectory(Path.Combine(dataFolder, "Assets"));
		Environment.CurrentDirectory = dataFolder;
		EngineHost.DataPath = dataFolder;
		PlayerPrefs.ReloadFromDisk();
		if (string.IsNullOrEmpty(Config.ServerUrl))
		{
			string seed = Config.Setting("serverSeed", "seed.json");
			server = new GameServer(Path.Combine(baseDir, seed));
			Config.ServerUrl = server.Start();
		}
		Uri serverUri = new Uri(Config.ServerUrl);
		WWW.MapUrl = uri =>
		{
			string to;
			if (uri.IsLoopback)
				return uri;
			if (Config.HostMap.TryGetValue(uri.Host, out to) && to == "server")
				return new Uri(serverUri, uri.PathAndQuery.TrimStart('/'));
			return null;
		};
		new GameObject("GameBoot").AddComponent<GameBoot>();
		EngineHost.Frame();
	}

	public void Stop()
	{
		EngineHost.Quit();
		EngineHost.Reset();
		if (server != null)
			server.Stop();
		server = null;
	}

	/// <summary>Runs frames for the given game time; requests in flight get real time to answer.</summary>
	public void Wait(float seconds)
	{
		int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Time.deltaTime));
		for (int i = 0; i < frames && !Application.quitRequested; i++)
		{
			EngineHost.Frame();
			for (int t = 0; WWW.inFlight > 0 && t < 500; t++)
				System.Threading.Thread.Sleep(10);
		}
	}

	/// <summary>Runs frames until the condition holds or the game time runs out.</summary>
	public bool WaitUntil(Func<bool> condition, float seconds)
	{
		for (float t = 0; t < seconds; t += Time.deltaTime)
		{
			if (condition())
				return true;
			Wait(Time.deltaTime);
		}
		return condition();
	}

	/// <summary>Carries out one typed command and returns what it shows.</summary>
	public string Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
			return "";
		string[] parts = line.Split(new[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : "";
		try
		{
			switch (parts[0])
			{
				case "show":
					return Show(arg);
				case "click":
					return Click(arg);
				case "type":
					return Type(arg);
				case "slide":
					return Slide(arg);
				case "key":
					EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
					Wait(0.5f);
					return "key " + arg;
				case "swipe":
					return Swipe(arg);
				case "drag":
					return Drag(arg);
				case "tap":
					return Tap(arg);
				case "run":
					return Run(arg);
				case "wait":
					Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
					return "waited " + arg + " s";
				case "quit":
					Application.Quit();
					return "quit";
				default:
					return "unknown command: " + parts[0];
			}
		}
		catch (Exception e)
		{
			return "error: " + e.Message;
		}
	}

	/// <summary>The active object at PATH: a path from a root, or else the first whose path ends with it.</summary>
	public GameObject Find(string path)
	{
		List<GameObject> all = new List<GameObject>();
		foreach (GameObject root in EngineHost.Roots())
			Collect(root.transform, all);
		foreach (GameObject go in all)
			if (PathOf(go.transform) == path)
				return go;
		foreach (GameObject go in all)
			if (PathOf(go.transform).EndsWith("/" + path))
				return go;
		return null;
	}

	// A disabled Canvas draws nothing below it and takes no taps, as a hidden object.
	private static bool Hidden(Transform t)
	{
		Canvas canvas;
		return !t.gameObject.activeInHierarchy || (t.TryGetComponent(out canvas) && !canvas.enabled);
	}

	private static void Collect(Transform t, List<GameObject> all)
	{
		if (Hidden(t))
			return;
		all.Add(t.gameObject);
		for (int i = 0; i < t.childCount; i++)
			Collect(t.GetChild(i), all);
	}

	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	private string Show(string path)
	{
		StringBuilder sb = new StringBuilder();
		if (path.Length > 0)
		{
			GameObject go = Find(path);
			if (go == null)
				return "not found: " + path;
			ShowTree(go.transform, 0, sb);
		}
		else
		{
			foreach (GameObject root in EngineHost.Roots())
				if (root.activeInHierarchy)
					ShowTree(root.transform, 0, sb);
		}
		return sb.ToString().TrimEnd();
	}

	private static void ShowTree(Transform t, int depth, StringBuilder sb)
	{
		if (Hidden(t))
			return;
		sb.Append(new string(' ', depth * 2)).Append(t.name);
		// TryGetComponent looks only at what is there: GetComponent would add to a placeholder.
		Button button;
		if (t.TryGetComponent(out button))
			sb.Append(" [button]");
		Toggle toggle;
		if (t.TryGetComponent(out toggle))
			sb.Append(toggle.isOn ? " [toggle on]" : " [toggle off]");
		Slider slider;
		if (t.TryGetComponent(out slider))
			sb.Append(" [slider ").Append(slider.value.ToString("0.##")).Append("]");
		Dropdown dropdown;
		if (t.TryGetComponent(out dropdown))
			sb.Append(" [dropdown ").Append(dropdown.value).Append("]");
		InputField input;
		if (t.TryGetComponent(out input))
			sb.Append(" [input \"").Append(input.text).Append("\"]");
		Text text;
		if (t.TryGetComponent(out text) && !string.IsNullOrEmpty(text.text))
			sb.Append(": \"").Append(text.text.Replace("\n", "\\n")).Append("\"");
		sb.Append('\n');
		for (int i = 0; i < t.childCount; i++)
			ShowTree(t.GetChild(i), depth + 1, sb);
	}

	private string Click(string path)
	{
		GameObject go = Find(path);
		if (go == null)
			return "not found: " + path;
		Collider collider = go.GetComponentInChildren<Collider>();
		if (collider != null && go.GetComponentInParent<Canvas>() == null)
		{
			// A world object: the pointer rests over it, so a raycast through the pointer hits it.
			Camera camera = Camera.main;
			Vector3 screen = camera != null ? camera.WorldToScreenPoint(collider.bounds.center) : Vector3.zero;
			EngineHost.RestPointer(collider, screen);
			Wait(Time.deltaTime);
			EngineHost.MouseButton(0, true);
			Wait(Time.deltaTime);
			EngineHost.MouseButton(0, false);
		}
		EventSystem.HostClick(go);
		Wait(0.5f);
		return "clicked " + PathOf(go.transform);
	}

	private string Type(string arg)
	{
		string[] parts = arg.Split(new[] { ' ' }, 2);
		GameObject go = Find(parts[0]);
		InputField input = null;
		if (go == null || !go.TryGetComponent(out input))
			return "no input field at " + parts[0];
		input.ActivateInputField();
		input.text = parts.Length > 1 ? parts[1] : "";
		input.DeactivateInputField();
		Wait(0.2f);
		return "typed into " + PathOf(go.transform);
	}

	/// <summary>Moves a slider to VALUE, or picks entry VALUE of a drop-down.</summary>
	private string Slide(string arg)
	{
		string[] parts = arg.Split(' ');
		GameObject go = Find(parts[0]);
		Slider slider = null;
		Dropdown dropdown = null;
		if (go != null && go.TryGetComponent(out dropdown))
		{
			dropdown.value = int.Parse(parts[1]);
			Wait(0.2f);
			return "dropdown " + PathOf(go.transform) + " = " + dropdown.value;
		}
		if (go == null || !go.TryGetComponent(out slider))
			return "no slider at " + parts[0];
		slider.value = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
		Wait(0.2f);
		return "slider " + PathOf(go.transform) + " = " + slider.value;
	}

	private string Swipe(string direction)
	{
		Vector2 delta;
		switch (direction)
		{
			case "left": delta = new Vector2(-300, 0); break;
			case "right": delta = new Vector2(300, 0); break;
			case "up": delta = new Vector2(0, 300); break;
			case "down": delta = new Vector2(0, -300); break;
			default: return "swipe left|right|up|down";
		}
		Lean.LeanTouch.Swipe(delta);
		Wait(0.5f);
		return "swiped " + direction;
	}

	private string Drag(string arg)
	{
		float[] v = arg.Split(' ').Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
		Vector2 from = new Vector2(v[0], v[1]), to = new Vector2(v[2], v[3]);
		const int steps = 10;
		for (int i = 0; i <= steps; i++)
		{
			Vector2 p = Vector2.Lerp(from, to, i / (float)steps);
			TouchPhase phase = i == 0 ? TouchPhase.Began : i == steps ? TouchPhase.Ended : TouchPhase.Moved;
			Touch touch = new Touch { fingerId = 0, position = p, phase = phase, deltaPosition = i == 0 ? Vector2.zero : (to - from) / steps };
			EngineHost.SetTouches(touch);
			EngineHost.SetMousePosition(p);
			EngineHost.MouseButton(0, i < steps);
			Wait(Time.deltaTime);
		}
		EngineHost.SetTouches();
		Wait(0.5f);
		return "dragged";
	}

	private string Tap(string arg)
	{
		float[] v = arg.Split(' ').Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
		EngineHost.SetMousePosition(new Vector3(v[0], v[1], 0));
		EngineHost.MouseButton(0, true);
		Wait(Time.deltaTime);
		EngineHost.MouseButton(0, false);
		Wait(0.3f);
		return "tapped";
	}

	/// <summary>TYPE.METHOD [ARGS]: calls a public static entry; TYPE alone: puts a new object carrying that component into the scene.</summary>
	private string Run(string arg)
	{
		string[] parts = arg.Split(' ');
		string name = parts[0];
		System.Type type = typeof(GameBoot).Assembly.GetType(name);
		if (type != null && typeof(Component).IsAssignableFrom(type))
		{
			// The scene holding the script is not there: a placeholder stands for it (with its view, Scenes/TYPE.json, if any).
			GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/" + name));
			go.name = name;
			go.AddComponent(type);
			Wait(0.5f);
			return "added " + name;
		}
		int dot = name.LastIndexOf('.');
		if (dot < 0)
			return "no type " + name;
		type = typeof(GameBoot).Assembly.GetType(name.Substring(0, dot));
		object target = null;
		int memberDot = name.LastIndexOf('.', dot - 1);
		if (type == null && memberDot > 0)
		{
			// TYPE.MEMBER.METHOD: a method of the object a public static field or property holds.
			System.Type owner = typeof(GameBoot).Assembly.GetType(name.Substring(0, memberDot));
			MemberInfo holder = owner == null ? null : owner.GetMember(name.Substring(memberDot + 1, dot - memberDot - 1), BindingFlags.Public | BindingFlags.Static).FirstOrDefault();
			target = holder is FieldInfo ? ((FieldInfo)holder).GetValue(null) : holder is PropertyInfo ? ((PropertyInfo)holder).GetValue(null) : null;
			type = target == null ? null : target.GetType();
		}
		if (type == null)
			return "no type " + name.Substring(0, dot);
		string[] args = parts.Skip(1).ToArray();
		string member = name.Substring(dot + 1);
		Func<MethodInfo, bool> fits = m => m.Name == member && m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length;
		MethodInfo method = type.GetMethods(BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance)).FirstOrDefault(fits);
		PropertyInfo property = type.GetProperty(member, BindingFlags.Public | BindingFlags.Static);
		if (method == null && target == null && property != null)
			method = property.GetGetMethod();
		// An instance method runs on the type's static Instance (the singleton its callers use).
		PropertyInfo instance = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
		if (method == null && target == null && instance != null && (target = instance.GetValue(null)) != null)
			method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(fits);
		if (method == null)
			return "no static method " + name;
		ParameterInfo[] ps = method.GetParameters();
		object[] values = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
			values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
		object result = method.Invoke(target, values);
		if (result is IEnumerator)
			CoroutineProxy.Start((IEnumerator)result);
		Wait(0.5f);
		return "ran " + name + (result != null && !(result is IEnumerator) ? " = " + result : "");
	}

	private static object Convert(string s, System.Type type)
	{
		if (type.IsEnum)
			return Enum.Parse(type, s, true);
		if (s == "null")
			return null;
		if (type == typeof(LitJson.JsonData))
			return LitJson.JsonMapper.ToObject(s);
		if (type == typeof(Hashtable))
		{
			// A JSON object without spaces, e.g. {"hurt":100,"hurtType":1}; ints stay ints, the rest are strings.
			Hashtable table = new Hashtable();
			LitJson.JsonData json = LitJson.JsonMapper.ToObject(s);
			foreach (string key in json.Keys)
				table[key] = json[key].IsInt ? (object)(int)json[key] : json[key].IsString ? (string)json[key] : json[key].ToJson();
			return table;
		}
		return System.Convert.ChangeType(s, type, System.Globalization.CultureInfo.InvariantCulture);
	}
}
