// The start: loads the Garage, then runs the game from typed commands, one a line, read from the
// script file named on the command line or else from standard input. After each command it prints
// each active UI Text as "Name: text". See README.md for the commands.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Pins the invariant culture so that typed numbers and printed vectors use a dot on every machine,
// registers the scene builders and loads the Garage through the same Run that handles script
// lines. Built-in commands set input, velocity or the frame clock; any other first word is read as
// an object path whose script method SendMessage calls. A false result or an exception is printed
// and reading goes on.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scenes.Register();
Run(new[] { "load", "Garage" });
var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
for (string line; (line = input.ReadLine()) != null;)
{
	var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (w.Length == 0 || w[0].StartsWith("#")) continue;
	Console.WriteLine("> " + line);
	try
	{
		if (!Run(w)) Console.WriteLine("unknown command, object, method or key: " + line);
	}
	catch (Exception e)
	{
		Console.WriteLine("failed: " + (e.InnerException ?? e).Message);
	}
	foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
		Console.WriteLine($"  {text.name}: {text.text}");
}

static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

// A case whose when guard fails, such as wait with no number, leaves the switch and is then tried
// as an object path.
static bool Run(string[] w)
{
	switch (w[0])
	{
		case "key" when w.Length == 3 && Enum.TryParse(w[1], out KeyCode key) && (w[2] == "down" || w[2] == "up"):
			Input.SetKey(key, w[2] == "down");
			return true;
		case "axis" when w.Length == 3:
			Input.SetAxis(w[1], F(w[2]));
			return true;
		case "tilt" when w.Length == 2:
			Input.acceleration = new Vector3(F(w[1]), 0, 0);
			return true;
		case "touch" when w.Length == 2 && w[1] == "off":
			Input.touches = new Touch[0];
			return true;
		case "touch" when w.Length == 4:
			Input.touches = new[] { new Touch { position = new Vector2(F(w[1]), F(w[2])), deltaPosition = new Vector2(F(w[3]), 0) } };
			return true;
		case "velocity" when w.Length == 4:
			var player = GameObject.FindGameObjectWithTag("Player");
			if (player == null) return false;
			// The three numbers are in the car's own axes: velocity 0 0 10 sends it at 10 units a
			// second along its forward.
			player.GetComponent<Rigidbody>().velocity = player.transform.rotation * new Vector3(F(w[1]), F(w[2]), F(w[3]));
			return true;
		case "wait" when w.Length == 2:
			// Each frame is one 0.02 s step, so wait 1.5 runs round(75) = 75 frames; a negative
			// time runs none.
			for (int i = 0; i < Math.Round(F(w[1]) * 50); i++) Application.Frame();
			return true;
		case "load" when w.Length == 2 && Application.scenes.ContainsKey(w[1]):
			// LoadLevelAsync only records the name. The Frame after it tears down every object and
			// builds the scene, whose scripts start on the next frame.
			Application.LoadLevelAsync(w[1]);
			Application.Frame();
			return true;
		case "show" when w.Length == 2:
			var shown = Find(w[1]);
			if (shown == null) return false;
			Show(shown);
			return true;
	}
	var target = Find(w[0]);
	if (target == null || w.Length > 3) return false;
	// The optional third word is passed as a string, and MonoBehaviour.Run converts it to the
	// method's parameter type.
	target.SendMessage(w[1], w.Length == 3 ? w[2] : null);
	return true;
}

// The object at that path, active or not.
static GameObject Find(string path) => UnityEngine.Object.FindObjectsOfType<Transform>(true).FirstOrDefault(t => Path(t) == path)?.gameObject;
static string Path(Transform t) => t.parent == null ? t.name : Path(t.parent) + "/" + t.name;

static void Show(GameObject g)
{
	var t = g.transform;
	Console.WriteLine($"  {g.name}: active {g.activeInHierarchy}, position {t.position}, rotation {t.rotation.eulerAngles}, children {t.childCount}");
	foreach (var c in g.GetComponents<Component>())
	{
		var values = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => (f.Name, f.GetValue(c)))
			.Concat(c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(p => c is not Transform).Select(p => (p.Name, p.GetValue(c))))
			.Where(v => v.Name != "gameObject").Select(v => $"{v.Name}={Value(v.Item2)}");
		Console.WriteLine($"    {c.GetType().Name}: {string.Join(", ", values)}");
	}
}

// string comes before IEnumerable, which a string also is, so text prints whole rather than as a
// list of characters.
static string Value(object v) => v switch
{
	null => "null",
	Material m => $"{m.name} {m.color}",
	UnityEngine.Object o => o.name,
	string s => s,
	IEnumerable list => "[" + string.Join(" ", list.Cast<object>().Select(Value)) + "]",
	IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
	_ => v.ToString()
};
