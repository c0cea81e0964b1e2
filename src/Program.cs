// Plays the Unity player's part: builds levels 0 and 1 in place of their scenes (no art), and runs
// frames of 0.02 s on commands read from standard input, one a line.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Program {

	public static void Main() {
		// Invariant culture makes float.TryParse accept "0.02" and makes the report print dots as
		// decimal marks, whatever the machine's locale.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Set before LoadLevel(0), which calls this delegate directly.
		Application.levelLoader = LoadLevel;
		Application.LoadLevel(0);
		string line;
		// Stops at end of input or as soon as a script has called Application.Quit, so any later
		// lines are left unread.
		while (!Application.quit && (line = System.Console.ReadLine()) != null)
			System.Console.Write(Run(line));
	}

	/// <summary>
	/// Runs one command and returns the report of its last frame: the GUI lines drawn, then each
	/// live object's name, position and, where present, sprite colour and animator values. "H V
	/// SECONDS" holds the axes for SECONDS / 0.02 frames, rounded, so "0 1 0.4" gives 20 frames;
	/// "cancel" and "click TEXT" last one frame.
	/// </summary>
	public static string Run(string command) {
		string[] words = command.Split(' ');
		float h, v, seconds;
		if (words.Length == 3 && float.TryParse(words[0], out h) && float.TryParse(words[1], out v) && float.TryParse(words[2], out seconds))
			Frames(h, v, null, null, (int)System.Math.Round(seconds / 0.02f));
		else if (command == "cancel")
			Frames(0, 0, "Cancel", null, 1);
		else if (command.StartsWith("click "))
			Frames(0, 0, null, command.Substring(6), 1);
		else
			return "usage: H V SECONDS | cancel | click TEXT\n";

		// Frame clears GUI.lines first, so only the last frame's text appears; with zero frames
		// (SECONDS under 0.01) the previous command's lines are reported again.
		string report = string.Join("", GUI.lines.Select(l => l + "\n"));
		foreach (GameObject go in GameObject.live) {
			report += string.Format("{0} ({1:0.00}, {2:0.00})", go.name, go.transform.position.x, go.transform.position.y);
			SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
			if (sprite)
				report += string.Format(" colour ({0:0.##}, {1:0.##}, {2:0.##})", sprite.color.r, sprite.color.g, sprite.color.b);
			Animator anim = go.GetComponent<Animator>();
			if (anim)
				report += string.Join("", anim.values.Select(p => string.Format(" {0}={1:0.##}", p.Key, p.Value)));
			report += "\n";
		}
		return report;
	}

	/// <summary>
	/// The button and click hold for every frame of the batch and are replaced by the next command,
	/// so a click never carries into later commands.
	/// </summary>
	static void Frames(float h, float v, string button, string click, int count) {
		Input.axes["Horizontal"] = h;
		Input.axes["Vertical"] = v;
		Input.buttonDown = button;
		GUI.clicked = click;
		for (int i = 0; i < count && !Application.quit; i++)
			Application.Frame(0.02f);
	}

	/// <summary>
	/// ToArray is needed because Destroy removes objects from the live list while it is walked.
	/// Layers 8 and 9 are the bits tested by the 1 &lt;&lt; 8 and 1 &lt;&lt; 9 masks given to the
	/// scripts.
	/// </summary>
	public static void LoadLevel(int index) {
		foreach (GameObject go in GameObject.live.ToArray())
			Object.Destroy(go);
		if (index == 0) {
			new GameObject("Loader").AddComponent<SwitchScreen>();
			return;
		}
		Collider("Ground", 0, -1, 20, 1, 8);
		Collider("FuelStand", 3, -0.75f, 1, 0.5f, 9);
		foreach (int x in new[] { -8, 0, 8 })
			Tagged("Building", x, 0).AddComponent<SpriteRenderer>().sprite = new Sprite { rect = new Rect(0, 0, 100, 200) };
		// The template sits at y -50, well below the ground, and Model sets it apart from its
		// clones.
		GameObject passenger = Tagged("Passanger", 0, -50);
		passenger.AddComponent<Animator>();
		PassengersScript model = passenger.AddComponent<PassengersScript>();
		model.Model = true;
		model.Sol = 1 << 8;
		Tagged("Signal", 0, -50).AddComponent<SpriteRenderer>();

		GameObject taxi = Tagged("Taxi", -4, -0.3f);
		// The state name follows the last "presol" bool the script set: true gives TaxiIdleDown,
		// anything else or none gives TaxiFly.
		taxi.AddComponent<Animator>().rule = a => true.Equals(a.values.GetValueOrDefault("presol")) ? "TaxiIdleDown" : "TaxiFly";
		taxi.AddComponent<Rigidbody2D>();
		// Half of 0.36 above the ground's top at -0.5 puts a resting taxi at y -0.32.
		taxi.AddComponent<PolygonCollider2D>().size = new Vector2(0.7f, 0.36f);
		taxi.AddComponent<SpriteRenderer>();
		TaxiScript script = taxi.AddComponent<TaxiScript>();
		script.Speed = 8;
		script.TaxiLife = 100;
		script.Fuel = 100;
		script.Money = 20;
		script.Sol = 1 << 8;
		script.FuelStand = 1 << 9;
		new GameObject("Camera").AddComponent<CameraScript>().Taxi = taxi.transform;
		new GameObject("Game").AddComponent<GameScript>();
		GameObject streetLight = new GameObject("StreetLight");
		streetLight.AddComponent<Animator>();
		streetLight.AddComponent<Light>();
		streetLight.AddComponent<LightEffect>();
	}

	static GameObject Tagged(string tag, float x, float y) {
		GameObject go = new GameObject(tag);
		go.tag = tag;
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// Boxes are centred on the position, so Ground spans x -10 to 10 and y -1.5 to -0.5, and
	/// FuelStand spans x 2.5 to 3.5 with its top also at -0.5.
	/// </summary>
	static void Collider(string name, float x, float y, float width, float height, int layer) {
		GameObject go = Tagged(name, x, y);
		go.layer = layer;
		go.AddComponent<Collider2D>().size = new Vector2(width, height);
	}
}
