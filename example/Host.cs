using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The player's hands and Unity's frame loop: runs frames and carries out the commands of the
/// example, one a line. Every Debug.Log line is printed by the Unity stand-in as it comes.
/// </summary>
public class Host
{
	/// <summary>The length of one frame, in seconds.</summary>
	public const float FrameTime = 1f / 30f;

	readonly TextWriter output;
	string level;
	public bool Quit { get { return Application.quitRequested; } }

	public Host(TextWriter output)
	{
		this.output = output;
	}

	/// <summary>One frame of Unity; a level Application.LoadLevel asked for loads after it: the scene goes, the game's scene comes.</summary>
	public void Frame()
	{
		EngineLoop.Step(FrameTime);
		if (Application.loadedLevelName != level)
		{
			level = Application.loadedLevelName;
			foreach (GameObject root in Scene.Roots)
				UnityEngine.Object.DestroyImmediate(root);
			Scene.Build();
		}
	}

	/// <summary>Frames for that many seconds of the clock (the game's time runs at Time.timeScale of it), none after a quit.</summary>
	public void Wait(float seconds)
	{
		for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0 && !Quit; i--)
			Frame();
	}

	/// <summary>Reads and runs commands until `quit` or the end of the input.</summary>
	public void Run(TextReader input)
	{
		string line;
		while (!Quit && (line = input.ReadLine()) != null)
			Execute(line);
		if (!Quit)
			Application.Quit();
	}

	public void Execute(string line)
	{
		string[] words = Words(line);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		output.WriteLine("> " + line.Trim());
		try
		{
			Do(words[0], words.Skip(1).ToArray(), line.Trim());
		}
		catch (Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			output.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
		}
	}

	void Do(string command, string[] args, string line)
	{
		switch (command)
		{
			case "wait":
				Wait(Number(args[0]));
				break;
			case "key":
				Input.SetKey(Key(args[0]), args.Length < 2 || args[1] == "down");
				Frame();
				break;
			case "scroll":
				Input.SetScroll(Number(args[0]));
				Frame();
				Input.SetScroll(0f);
				break;
			case "tap":
				Tap(Find(args[0]));
				break;
			case "swipe":
				Swipe(args[0]);
				break;
			case "click":
				Click(args[0]);
				break;
			case "type":
				TouchScreenKeyboard.HostType(line.Substring(line.IndexOf(' ') + 1));
				Frame();
				break;
			case "press":
				if (!GUI.HostPress(line.Substring(line.IndexOf(' ') + 1)))
					output.WriteLine("no such button on the screen");
				Frame();
				break;
			case "done":
				TouchScreenKeyboard.HostDone();
				Frame();
				break;
			case "send":
				Send(Find(args[0], g => g.GetComponents<Component>().Any(c => c != null && c.GetType().GetMethods().Any(m => m.Name == args[1]))), args[1], args.Skip(2).ToArray());
				Frame();
				break;
			case "start":
				Start(args);
				Frame();
				break;
			case "bind":
				Bind(args[0], Key(args[1]));
				break;
			case "pause":
				EngineLoop.SendApplicationPause(args.Length == 0 || args[0] != "false");
				Frame();
				break;
			case "focus":
				EngineLoop.SendApplicationFocus(args.Length == 0 || args[0] != "false");
				Frame();
				break;
			case "net":
				Application.SetInternetReachability(args[0] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork);
				break;
			case "subscribers":
				foreach (MailChimpServer.Member m in Program.MailChimp.Members(Settings.MAILCHIMP_LIST_ID))
					output.WriteLine(m.EmailAddress + " " + m.FirstName + " " + m.LastName + " " + m.Status);
				break;
			case "steam":
				foreach (string held in Steamworks.SteamUserStats.Held())
					output.WriteLine(held);
				break;
			case "screen":
				Screen();
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				output.WriteLine("unknown command: " + command + " (wait, key, scroll, tap, swipe, click, press, type, done, send, start, bind, pause, focus, net, subscribers, steam, screen, quit)");
				break;
		}
	}

	#region commands
	/// <summary>
	/// A touch (and the mouse) on the object's place on the screen, for a frame: its world position
	/// projected by the camera it is seen through (a UI camera above it, else the main camera).
	/// </summary>
	public void Tap(GameObject go)
	{
		Camera cam = go.GetComponentInParent<Camera>();
		if (cam == null)
			cam = Camera.main;
		Vector3 point = cam.WorldToScreenPoint(go.transform.position);
		output.WriteLine("tap at " + Mathf.RoundToInt(point.x) + "," + Mathf.RoundToInt(point.y));
		Vector2 p = new Vector2(point.x, point.y);
		Input.SetMousePosition(new Vector3(point.x, point.y, 0f));
		Input.SetMouseButton(0, true);
		Input.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Began, tapCount = 1 });
		Frame();
		Input.SetMouseButton(0, false);
		Input.SetTouches(new Touch { fingerId = 0, position = p, phase = TouchPhase.Ended, tapCount = 1 });
		Frame();
		Input.SetTouches();
	}

	/// <summary>A finger swiped across the screen (left, right, up, down), as the gesture library takes it.</summary>
	public void Swipe(string direction)
	{
		var d = (DigitalRubyShared.SwipeGestureRecognizerDirection)Enum.Parse(typeof(DigitalRubyShared.SwipeGestureRecognizerDirection), direction, true);
		int taken = DigitalRubyShared.FingersScript.Instance.SimulateSwipe(d);
		output.WriteLine("swipe " + d + " taken by " + taken + " recognizer(s)");
		Frame();
	}

	/// <summary>What a tap on the tk2dUIItem does; it lands only where the item can take it.</summary>
	public void Click(string name)
	{
		GameObject go = Find(name, g => g.GetComponent<tk2dUIItem>() != null);
		tk2dUIItem item = go.GetComponent<tk2dUIItem>();
		if (item == null)
			throw new ArgumentException(name + " is no button (no tk2dUIItem)");
		if (!item.SimulateClick())
			output.WriteLine("click on " + name + " did not land (inactive or disabled)");
		Frame();
	}

	/// <summary>
	/// A public method of a component of the object (or of its class), as a scene's UI event calls
	/// it: one word an argument; parameters left out take their default (null for an object).
	/// </summary>
	public void Send(GameObject go, string method, string[] args)
	{
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c == null)
				continue;
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name != method || ps.Length < args.Length || ps.Skip(args.Length).Any(p => !p.IsOptional && p.ParameterType.IsValueType))
					continue;
				object[] values = ps.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.IsOptional ? p.DefaultValue : null).ToArray();
				object result = m.Invoke(c, values);
				if (m.ReturnType != typeof(void))
					output.WriteLine(c.GetType().Name + "." + method + " -> " + result);
				return;
			}
		}
		throw new ArgumentException("no public method " + method + " on " + go.name + " for " + args.Length + " argument(s)");
	}

	/// <summary>
	/// A short way to press the selection menus' buttons: NewGame, the player's alliance, each enemy,
	/// then the start (the super weapons chosen on the selection screen kept).
	/// </summary>
	public void Start(string[] alliances)
	{
		if (alliances.Length == 0)
			throw new ArgumentException("start ALLIANCE [ENEMY ...]");
		Menuswitcher menus = Shell.Instance.Menuswitcher;
		menus.NewGame();
		menus.SelectAlliance(alliances[0]);
		foreach (string enemy in alliances.Skip(1))
			menus.AddEnemy(enemy);
		menus.StartNewGame();
	}

	/// <summary>Binds an InControl action of the InputSet (by field or action name) to a key.</summary>
	public void Bind(string action, KeyCode key)
	{
		InputManager manager = UnityEngine.Object.FindObjectOfType<InputManager>();
		InputSet set = manager.KeyboardController;
		FieldInfo field = typeof(InputSet).GetField(action, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
		InControl.PlayerAction pa = field != null ? (InControl.PlayerAction)field.GetValue(set)
			: set.Actions.FirstOrDefault(a => string.Equals(a.Name, action, StringComparison.OrdinalIgnoreCase));
		if (pa == null)
			throw new ArgumentException("no action " + action + " (" + string.Join(", ", typeof(InputSet).GetFields().Select(f => f.Name)) + ")");
		pa.Bind(key);
		output.WriteLine(pa.Name + " bound to " + key);
	}

	/// <summary>The text of every active text mesh (and UI text), with the object's name, and what the last OnGUI pass drew.</summary>
	public void Screen()
	{
		foreach (tk2dTextMesh mesh in UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>())
			Show(mesh, mesh.text);
		foreach (UnityEngine.UI.Text text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
			Show(text, text.text);
		foreach (string text in GUI.Drawn)
			output.WriteLine("OnGUI: " + text);
	}

	void Show(Component c, string text)
	{
		if (!string.IsNullOrEmpty(text))
			output.WriteLine(Path(c.transform) + ": " + text.Replace("\n", "\\n"));
	}
	#endregion

	#region lookups
	/// <summary>
	/// The object by name or by the end of its path ("Parent/Name"), inactive ones too, not the prefab
	/// templates: an active one that has what is wanted first, then an active one, then any.
	/// </summary>
	public static GameObject Find(string name, Func<GameObject, bool> wanted = null)
	{
		List<GameObject> found = Resources.FindObjectsOfTypeAll<Transform>()
			.Where(t => t != null && (t.name == name || Path(t).EndsWith("/" + name)) && !Scene.Prefabs.Contains(t.root.gameObject))
			.Select(t => t.gameObject).ToList();
		GameObject go = found.FirstOrDefault(g => g.activeInHierarchy && (wanted == null || wanted(g)))
			?? found.FirstOrDefault(g => g.activeInHierarchy) ?? found.FirstOrDefault();
		if (go == null)
			throw new ArgumentException("no object named " + name);
		return go;
	}

	/// <summary>The words of a command line; "double quotes" keep a name with spaces together ("Main Camera").</summary>
	static string[] Words(string line)
	{
		var words = new List<string>();
		foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(line, "\"([^\"]*)\"|(\\S+)"))
			words.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
		return words.ToArray();
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static KeyCode Key(string s)
	{
		if (s.Length == 1 && char.IsDigit(s[0]))
			s = "Alpha" + s;
		return (KeyCode)Enum.Parse(typeof(KeyCode), s, true);
	}

	static object Parse(string s, Type type)
	{
		if (type == typeof(string))
			return s;
		if (type.IsEnum)
			return Enum.Parse(type, s, true);
		if (type == typeof(Vector3))
		{
			float[] v = s.Split(',').Select(Number).ToArray();
			return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
		}
		if (type == typeof(GameObject))
			return Find(s);
		if (typeof(Component).IsAssignableFrom(type))
			return Find(s).GetComponent(type);
		return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
	}
	#endregion
}
