/*
 * Drives the level from standard input. Main registers and loads level 0 and steps one frame so
 * scripts start, then turns each line into an action. press and tap call into scripts at once
 * without a frame, wait steps a number of frames, and key, touch, drag and release each set input
 * for Host and step one frame. show prints the active UI and a map around the train.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// The start: builds level 0 and plays it from commands on standard input, one a line.
/// An optional first argument seeds Random, so a run repeats.
/// </summary>
public static class Program {

	/// <summary>
	/// Keys are prefab names; Show strips the (Clone) suffix from copies before looking them up.
	/// </summary>
	static readonly Dictionary<string, char> _symbols = new Dictionary<string, char> {
		{ "WE", '-' }, { "NS", '|' }, { "WN", 'J' }, { "NE", 'L' }, { "SE", 'r' }, { "SW", '7' },
		{ "Tile4", '+' }, { "Station", 'S' }, { "Obstacle", '#' }
	};

	public static void Main(string[] args) {
		if (args.Length > 0) {
			// The same seed gives the same Random draws, so the same input lines repeat a run.
			UnityEngine.Random.seed = int.Parse(args[0]);
		}
		Level.Register();
		Host.LoadLevel(0);
		// LoadLevel only sends Awake and OnEnable; this first frame runs every Start and the first
		// Update before any command.
		Host.Step();

		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length > 0) {
				// name is the rest of the line rejoined with single spaces. For a single word it
				// is empty, which the press and tap branches reject.
				Run(words[0], string.Join(" ", words, 1, words.Length - 1), words);
			}
		}
	}

	static void Run(string command, string name, string[] words) {
		float a, b;
		KeyCode key;
		if (command == "show") {
			Show();
		}
		else if (command == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a)) {
			// Counts whole frames. wait 1 gives 1 / (1/60) = 60 steps, wait 0.01 rounds 0.6 up to
			// one step, and wait 0.005 rounds 0.3 down to none.
			for (int i = Mathf.RoundToInt(a / Host.frameTime); i > 0; i--) {
				Host.Step();
			}
		}
		else if (command == "press" && name.Length > 0) {
			if (!Level.Press(name)) Console.WriteLine("no button " + name + " on screen");
		}
		else if (command == "tap" && name.Length > 0) {
			GameObject go = GameObject.Find(name);
			if (go == null) {
				Console.WriteLine("nothing named " + name + " on screen");
			}
			else {
				// Sends OnMouseDown at once, without stepping a frame.
				Host.Tap(go);
			}
		}
		else if (command == "key" && Enum.TryParse(name, out key)) {
			// Host.Step clears keysDown at its end, so the key is down for this frame alone.
			Host.keysDown.Add(key);
			Host.Step();
		}
		else if ((command == "touch" || command == "drag") && words.Length == 3
		         && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a)
		         && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b)) {
			Touch t = new Touch();
			t.position = new Vector2(a, b);
			t.phase = command == "touch" ? TouchPhase.Began : TouchPhase.Moved;
			// Only one touch is simulated: touch or drag replaces whatever was held, and after the
			// step its phase becomes Stationary.
			Host.touches.Clear();
			Host.touches.Add(t);
			Host.Step();
		}
		else if (command == "release" && Host.touches.Count > 0) {
			Touch t = Host.touches[0];
			t.phase = TouchPhase.Ended;
			// The phase is changed on a copy and stored back at index 0; the step then removes the
			// ended touch.
			Host.touches[0] = t;
			Host.Step();
		}
		else {
			Console.WriteLine("cannot do: " + string.Join(" ", words) + " (commands: wait SECONDS, press NAME, tap NAME, key NAME, touch X Y, drag X Y, release, show)");
		}
	}

	/// <summary>
	/// The screen's active UI with its texts and each selector's tile, then the cells around the
	/// train, north up.
	/// </summary>
	static void Show() {
		Print(GameObject.Find("Canvas").transform, "");

		TileManager manager = UnityEngine.Object.FindObjectOfType<TileManager>();
		TileMover mover = UnityEngine.Object.FindObjectOfType<TileMover>();
		int trainX = Mathf.RoundToInt(mover.transform.position.x);
		int trainZ = Mathf.RoundToInt(mover.transform.position.z);
		Console.WriteLine("map around the train at " + trainX + ", " + trainZ + " (T train, -|JLr7+ track, S station, # obstacle):");
		// 13 rows by 21 columns, with z falling down the page. North is +z in
		// DirectionalTile.GetDirectionPosition, so north is up.
		for (int z = trainZ + 6; z >= trainZ - 6; z--) {
			StringBuilder row = new StringBuilder();
			for (int x = trainX - 10; x <= trainX + 10; x++) {
				if (x == trainX && z == trainZ) {
					row.Append('T');
				}
				else if (manager.HasTile(x, z)) {
					char symbol;
					// Copies made by Instantiate have (Clone) appended to their names, which is
					// stripped before the lookup; an unlisted name shows as ?.
					row.Append(_symbols.TryGetValue(manager.GetTile(x, z).name.Replace("(Clone)", ""), out symbol) ? symbol : '?');
				}
				else {
					row.Append('.');
				}
			}
			Console.WriteLine(row);
		}
	}

	static void Print(Transform parent, string indent) {
		for (int i = 0; i < parent.childCount; i++) {
			GameObject go = parent.GetChild(i).gameObject;
			// An inactive object and everything under it are left out.
			if (!go.activeSelf) continue;
			Text text = go.GetComponent<Text>();
			RandomTileSelector selector = go.GetComponent<RandomTileSelector>();
			Console.WriteLine(indent + go.name + (text != null ? ": " + text.text : "") + (selector != null ? ": " + Face(selector) : ""));
			// A selector's children are not listed; Face sums them up instead.
			if (selector == null) Print(go.transform, indent + "  ");
		}
	}

	static string Face(RandomTileSelector selector) {
		foreach (MeshRenderer r in selector.GetComponentsInChildren<MeshRenderer>()) {
			foreach (Material m in r.materials) {
				// The renderer's materials are copies named like New (Instance), which still
				// contain New.
				if (m.name.Contains("New")) return m.mainTexture.name;
			}
		}
		return "?";
	}
}
