// The start. It does the host's part, what Unity's scene and player do for the game's scripts: it creates the scene's
// objects, runs the frames at a steady rate, hands on the user's commands, typed one a line, and prints the screen as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	const float FrameTime = 1 / 30f;
	static List<GameObject> ui = new List<GameObject> ();
	static Stream stdout = Console.OpenStandardOutput ();

	static void Main ()
	{
		// The game runs in its own folder, beside parameters.txt and Jedilice.exe, as a Unity build does.
		Directory.SetCurrentDirectory (AppContext.BaseDirectory);
		CreateScene ();

		BlockingCollection<string> typed = new BlockingCollection<string> ();
		Thread reader = new Thread (() => {
			string line;
			while ((line = Console.ReadLine ()) != null)
				typed.Add (line);
			typed.Add ("quit");
		});
		reader.IsBackground = true;
		reader.Start ();

		Stopwatch clock = Stopwatch.StartNew ();
		float busyUntil = 0;
		string command;
		while (true) {
			Engine.Frame (FrameTime);
			if (Time.time >= busyUntil)
				Input.heldKeys.Clear ();
			while (Time.time >= busyUntil && typed.TryTake (out command)) {
				if (command == "quit")
					return;
				// what it lets run ends at the frame nearest to its end
				busyUntil = Time.time + Run (command) - FrameTime / 2;
			}
			int ahead = (int)(Time.time * 1000 - clock.ElapsedMilliseconds);
			if (ahead > 0)
				Thread.Sleep (ahead);
		}
	}

	// The objects that the scene holds, named as the scripts look them up, with the values that a user first sees.
	static void CreateScene ()
	{
		Screen.width = 800;
		Screen.height = 600;
		new GameObject ("Main Camera").AddComponent<Camera> ();

		RectTransform canvas = new GameObject ("Canvas").AddComponent<RectTransform> ();
		canvas.rect = new Rect (-Screen.width / 2, -Screen.height / 2, Screen.width, Screen.height);
		canvas.anchoredPosition = new Vector2 (Screen.width / 2, Screen.height / 2);
		Transform evolution = Panel ("EvolutionPanel", canvas, Slideable.Direction.Right, 200);
		Toggle evolveAll = Control<Toggle> ("EvolveAllToggle", evolution);
		InputField width = Field ("WorldWidthField", evolution, "40");
		InputField height = Field ("WorldHeightField", evolution, "20");
		InputField worlds = Field ("NumWorldsField", evolution, "3");
		InputField steps = Field ("MaxStepsField", evolution, "200");
		InputField popSize = Field ("PopSizeField", evolution, "30");
		InputField memorySize = Field ("MemorySizeField", evolution, "15");
		Slider food = Control<Slider> ("FoodPercentageSlider", evolution);
		food.value = 0.5f;
		Button runEvolution = Control<Button> ("RunEvolutionButton", evolution);
		Control<Text> ("EvolutionLoadingText", evolution);
		Control<Text> ("EaterCode", Panel ("CurrentEaterPanel", canvas, Slideable.Direction.Left, 300));
		Field ("EaterInputField", canvas, string.Empty);
		Button spawnEater = Control<Button> ("SpawnEaterButton", canvas);

		// Prefabs are held by an inactive object, so that nothing updates or finds them.
		Transform prefabs = new GameObject ("Prefabs").transform;
		prefabs.gameObject.SetActive (false);
		SimulationController simulation = new GameObject ("SimulationController").AddComponent<SimulationController> ();
		simulation.floorPrefab = Prefab ("Floor", prefabs);
		simulation.foodPrefab = Prefab ("Food", prefabs);
		simulation.foodPrefab.AddComponent<FoodObject> ();
		simulation.foodPrefab.AddComponent<Renderer> ();
		simulation.eaterPrefab = Prefab ("Eater", prefabs);
		simulation.eaterPrefab.AddComponent<EaterObject> ();
		Prefab ("SelectionQuad", simulation.eaterPrefab.transform);
		simulation.memoryPrefab = Prefab ("Memory", prefabs);

		GUIController gui = new GameObject ("GUIController").AddComponent<GUIController> ();
		gui.evolveAllToggle = evolveAll;
		gui.worldWidthField = width;
		gui.worldHeightField = height;
		gui.numWorldsField = worlds;
		gui.maxStepsField = steps;
		gui.popSizeField = popSize;
		gui.memorySizeField = memorySize;
		gui.foodPercentageSlider = food;
		runEvolution.onClick = gui.RunEvolution;
		spawnEater.onClick = simulation.SpawnEater;
	}

	static T Control<T> (string name, Transform parent) where T : Component, new ()
	{
		GameObject g = new GameObject (name);
		g.AddComponent<RectTransform> ().parent = parent;
		ui.Add (g);
		return g.AddComponent<T> ();
	}

	static InputField Field (string name, Transform parent, string text)
	{
		InputField field = Control<InputField> (name, parent);
		field.text = text;
		return field;
	}

	// A panel of the screen's height at the edge that it slides from.
	static Transform Panel (string name, RectTransform canvas, Slideable.Direction from, float width)
	{
		Slideable panel = Control<Slideable> (name, canvas);
		RectTransform r = panel.GetComponent<RectTransform> ();
		r.rect = new Rect (-width / 2, -Screen.height / 2, width, Screen.height);
		r.anchoredPosition = new Vector2 ((Screen.width - width) / (from == Slideable.Direction.Right ? 2 : -2), 0);
		panel.SlideFrom = from;
		panel.canvasObject = canvas.gameObject;
		return r;
	}

	static GameObject Prefab (string name, Transform parent)
	{
		GameObject g = new GameObject (name);
		g.transform.parent = parent;
		return g;
	}

	// Carries out one typed command and returns the seconds that it lets the game run before the next.
	static float Run (string command)
	{
		string[] w = command.Split (new[] { ' ' }, 3);
		try {
			switch (w [0]) {
			case "set":
				GameObject g = GameObject.Find (w [1]);
				if (!g.GetComponent<Selectable> ().interactable)
					break;
				string text = w.Length > 2 ? w [2] : string.Empty;
				if (g.GetComponent<InputField> () != null)
					g.GetComponent<InputField> ().text = text;
				else if (g.GetComponent<Slider> () != null)
					g.GetComponent<Slider> ().value = Number (text);
				else
					g.GetComponent<Toggle> ().isOn = text == "on";
				return 0;
			case "click":
				if (w.Length == 2)
					Engine.Click (GameObject.Find (w [1]));
				else
					foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform> ())
						if (!(t is RectTransform) && Cell (t.position.x) == Number (w [1]) && Cell (t.position.z) == Number (w [2]))
							Engine.Click (t.gameObject);
				return 0;
			case "mouse":
				Input.mousePosition = new Vector3 (Number (w [1]), Number (w [2]), 0);
				return 0;
			case "key":
				Input.heldKeys.Add ((KeyCode)Enum.Parse (typeof (KeyCode), w [1] + "Arrow", true));
				return Number (w [2]);
			case "wait":
				return Number (w [1]);
			case "show":
				Show ();
				return 0;
			}
		} catch (Exception) {
		}
		Console.WriteLine ("Can't do: " + command);
		return 0;
	}

	static float Number (string s)
	{
		return float.Parse (s, CultureInfo.InvariantCulture);
	}

	static int Cell (float coordinate)
	{
		return (int)Math.Round (coordinate);
	}

	// The world from above, a character a cell, the top row first; the camera's position; then each UI object. A blank line ends it.
	static void Show ()
	{
		const string marks = ".#o+E";
		Dictionary<(int, int), char> cells = new Dictionary<(int, int), char> ();
		int left = int.MaxValue, right = int.MinValue, bottom = int.MaxValue, top = int.MinValue;
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform> ()) {
			char mark = Mark (t);
			int x = Cell (t.position.x), y = Cell (t.position.z);
			char shown;
			if (mark == '.' || cells.TryGetValue ((x, y), out shown) && marks.IndexOf (shown) > marks.IndexOf (mark))
				continue;
			cells [(x, y)] = mark;
			left = Math.Min (left, x);
			right = Math.Max (right, x);
			bottom = Math.Min (bottom, y);
			top = Math.Max (top, y);
		}

		StringBuilder screen = new StringBuilder ();
		for (int y = top; y >= bottom; y--) {
			for (int x = left; x <= right; x++) {
				char mark;
				screen.Append (cells.TryGetValue ((x, y), out mark) ? mark : '.');
			}
			screen.AppendLine ();
		}
		screen.AppendLine ("Camera " + Camera.main.transform.position);
		foreach (GameObject g in ui)
			screen.AppendLine (Describe (g));
		// in one write, so that no other program's output comes into it
		byte[] bytes = Encoding.UTF8.GetBytes (screen.AppendLine ().ToString ());
		stdout.Write (bytes, 0, bytes.Length);
	}

	static char Mark (Transform t)
	{
		switch (t.name) {
		case "Floor(Clone)":
			return '#';
		case "Food(Clone)":
			return t.GetComponent<Renderer> ().enabled ? 'o' : '.';
		case "Memory(Clone)":
			return '+';
		case "Eater(Clone)":
			return 'E';
		}
		return '.';
	}

	// Name, active or not, interactable or not, then the text, value or position.
	static string Describe (GameObject g)
	{
		MonoBehaviour c = g.GetComponent<MonoBehaviour> ();
		string line = g.name + (g.activeInHierarchy ? " active" : " inactive");
		if (c is Selectable)
			line += ((Selectable)c).interactable ? " interactable" : " disabled";
		if (c is Text)
			line += " \"" + Escape (((Text)c).text) + "\"";
		if (c is InputField)
			line += " \"" + Escape (((InputField)c).text) + "\"";
		if (c is Slider)
			line += " " + ((Slider)c).value.ToString (CultureInfo.InvariantCulture);
		if (c is Toggle)
			line += ((Toggle)c).isOn ? " on" : " off";
		if (c is Slideable)
			line += " at " + g.GetComponent<RectTransform> ().anchoredPosition;
		return line;
	}

	static string Escape (string text)
	{
		return text.Replace ("\n", "\\n").Replace ("\t", "\\t");
	}
}
