// The example program: it plays the Unity engine's part for STRAWberries on the stand-in in
// stubs/UnityEngine. It loads the scene and the prefabs, which stand for Unity's assets, then runs
// frames at 30 a second of game time from commands typed one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	static void Main() {
		Load();
		Console.Write(Show());
		string line;
		while((line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			Console.Write(Run(line));
		}
	}

	// Empties the stand-in's scene and builds the game's scene and prefabs.
	public static void Load() {
		Engine.Clear();
		// Every frame is 1/30 s of game time, so "hold W 2" and "wait 2" each run 60 frames.
		Time.deltaTime = 1 / 30.0f;
		new GameObject("Main Camera").AddComponent<Camera>();
		GameObject jesse = new GameObject("Jesse");
		jesse.AddComponent<CharacterController>();
		jesse.AddComponent<Player>();
		new GameObject("Chef").AddComponent<Chef>().transform.position = new Vector3(10, 0, 0);
		string[] names = { "Strawberry", "Blueberry", "Raspberry", "Coffee" };
		int[] batchSizes = { 10, 20, 40, 30 };
		float[] growingTimes = { 20, 40, 60, 90 };
		for(int i = 0; i < names.Length; ++i) {
			Plant plant = new GameObject(names[i] + "PlantPrefab").AddComponent<Plant>();
			plant.plantID = i;
			plant.batchSize = batchSizes[i];
			plant.growingTime = growingTimes[i];
			plant.Leafs = new GameObject("Leafs");
			plant.Leafs.transform.parent = plant.transform;
			plant.Fruit = new GameObject("Fruit");
			plant.Fruit.transform.parent = plant.transform;
			// Registering takes the prefab and its children out of the scene, so Leafs and Fruit
			// must be parented first. The prefab's own Plant then never gets Start or Update.
			Resources.Add(plant.gameObject.name, plant.gameObject);
		}
		Resources.Add("selectionCirclePrefab", new GameObject("selectionCirclePrefab"));
	}

	// Runs one command, then one more frame with no input, and returns what that frame shows.
	public static string Run(string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string command = words.FirstOrDefault();
		KeyCode key = KeyCode.Space;
		float a = 0, b = 0;
		if(command == "click" && words.Length > 1) {
			// Trimmed, the line starts with "click ", which is six characters. The rest keeps its
			// inner spaces, so "click Delete plant" gives "Delete plant".
			string text = line.Trim().Substring(6).Trim();
			Frames(1, () => GUI.clicked = text);
		}
		else if(command == "key" && words.Length == 2 && Enum.TryParse(words[1], out key)) {
			Frames(1, () => Input.keys.Add(key));
		}
		else if(command == "hold" && words.Length == 3 && Enum.TryParse(words[1], out key) && Number(words[2], out a)) {
			// Seconds become frames: "hold W 1" presses W for 30 frames.
			Frames(a * 30, () => Input.keys.Add(key));
		}
		else if(command == "drag" && words.Length == 3 && Number(words[1], out a) && Number(words[2], out b)) {
			// The mouse position adds up over drags, and only Engine.Clear sets it back to zero.
			Frames(1, () => { Input.leftButton = true; Input.mousePosition += new Vector3(a, b, 0); });
		}
		else if(command == "wait" && words.Length == 2 && Number(words[1], out a)) {
			Frames(a * 30, () => {});
		}
		else {
			return "Not a command: " + line + "\n";
		}
		return Show();
	}

	private static bool Number(string word, out float value) {
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	private static void Frames(float count, Action input) {
		// The count is rounded on each check, so 2.5 gives 2 frames and zero or less gives none.
		for(int i = 0; i < Math.Round(count); ++i) {
			// Input is cleared before every frame. A key is down only in frames where the action
			// adds it, and GetKeyDown sees it as new on the first of them.
			Input.keys.Clear();
			Input.leftButton = false;
			GUI.clicked = null;
			input();
			Engine.Frame();
		}
	}

	/// <summary>
	/// Runs a frame with no input, so the GUI calls shown are that frame's alone, since each frame
	/// clears them.
	/// </summary>
	private static string Show() {
		Frames(1, () => {});
		return string.Concat(GUI.calls.Select(call => call + "\n"))
			+ string.Concat(Engine.scene.Where(g => g.activeSelf).Select(g => string.Create(CultureInfo.InvariantCulture,
				$"{g.name} at {Format(g.transform.position)} scale {Format(g.transform.localScale)}\n")));
	}

	private static string Format(Vector3 v) {
		return string.Create(CultureInfo.InvariantCulture, $"({v.x:0.00}, {v.y:0.00}, {v.z:0.00})");
	}
}
