// The host's part: builds the game's levels in code, as the engine would load its scenes, and
// passes on the commands read from standard input (clicks, keys, waits, contacts, messages).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class Host {
	/// <summary>
	/// Indexed as 0 green, 1 purple, 2 red: block j of new piece k takes (k + j) % 3, so piece 1
	/// gets purple, red, green, purple, and the simple part's cubes take j / 2, giving green,
	/// green, purple.
	/// </summary>
	static readonly Texture2D[] colours = { new Texture2D { name = "green" }, new Texture2D { name = "purple" }, new Texture2D { name = "red" } };
	/// <summary>
	/// One string per new piece, made of four digit pairs that each give a block's x and y, read by
	/// subtracting '0'; "00100111" puts blocks at (0,0), (1,0), (0,1) and (1,1).
	/// </summary>
	static readonly string[] shapes = { "00102030", "00100111", "00102011", "00010210", "00101121" };
	/// <summary>
	/// Maps a contact command to the message both objects receive; a name starting with OnTrigger
	/// gets the other object's Collider, any other name a new Collision.
	/// </summary>
	static readonly Dictionary<string, string> contacts = new Dictionary<string, string> {
		["touch"] = "OnCollisionEnter", ["stay"] = "OnCollisionStay", ["part"] = "OnCollisionExit",
		["overlap"] = "OnTriggerStay", ["leave"] = "OnTriggerExit" };

	public static void Main() {
		Begin();
		for (string line; !Engine.quit && (line = Console.ReadLine()) != null;) Do(line);
	}

	/// <summary>Starts the run: an 800 x 600 screen, the play speed, the assets, then level 0.</summary>
	public static void Begin() {
		Screen.width = 800;
		Screen.height = 600;
		// At scale 2 each Frame moves Time.time on by 0.04 s, so game time runs twice as fast as
		// the waits given on input.
		Time.timeScale = 2.0f;
		// Level 0 builds the menu, 1 the round, and any other number the simple level.
		Engine.build = n => (n == 0 ? (Action)Menu_level : n == 1 ? Round_level : Simple_level)();
		// Prefabs are registered before the first level loads, since the round and simple levels
		// instantiate them by name.
		Assets();
		Do("level 0");
	}

	/// <summary>
	/// Runs one input line; every command except show, prefs and move ends with frames, and wait t
	/// runs Math.Round(t / 0.02) frames, so wait 1.4 is 70 frames and 2.8 s of game time at scale
	/// 2.
	/// </summary>
	public static void Do(string line) {
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			// A line of only spaces does nothing; a missing argument throws
			// IndexOutOfRangeException, which the catch below prints.
			if (w.Length == 0) return;
			else if (w[0] == "show") foreach (var o in Engine.scene.Where(o => o.transform.parent == null).ToList()) Show(o, "");
			else if (w[0] == "prefs") Console.WriteLine(string.Join(" ", new[] { "muted", "dif", "Score", "Score0", "Score1", "Score2" }
				.Select(k => k + "=" + PlayerPrefs.GetInt(k))) + " time=" + PlayerPrefs.GetFloat("time"));
			else if (w[0] == "click") {
				// The click lasts one frame, because Frame clears Input.clicked and Input.pressed
				// at its end.
				Input.mousePosition = Screen_point(Find(w[1]));
				Input.clicked = true;
				Engine.Frame();
			}
			else if (w[0] == "key") {
				Input.pressed = Enum.Parse<KeyCode>(w[1]);
				Engine.Frame();
			}
			else if (w[0] == "wait") for (int i = 0; i < Math.Round(Number(w[1]) / 0.02f); i++) Engine.Frame();
			else if (w[0] == "move") Find(w[1]).transform.position = new Vector3(Number(w[2]), Number(w[3]), Number(w[4]));
			else if (contacts.TryGetValue(w[0], out var method)) {
				// Both names are looked up first, so an unknown one stops the command before
				// either side gets a message.
				GameObject a = Find(w[1]), b = Find(w[2]);
				bool trigger = method.StartsWith("OnTrigger");
				// Each side gets the other as its argument; for triggers this is the other's
				// Collider, which is null if it has none.
				a.SendMessage(method, trigger ? b.GetComponent<Collider>() : new Collision { gameObject = b });
				b.SendMessage(method, trigger ? a.GetComponent<Collider>() : new Collision { gameObject = a });
				Engine.Frame();
			}
			else if (w[0] == "send") {
				Find(w[1]).SendMessage(w[2], w.Length > 3 ? w[3] : null);
				Engine.Frame();
			}
			else if (w[0] == "level") {
				// The level is built at the end of one frame and its scripts start in the next.
				Application.LoadLevel(int.Parse(w[1]));
				Engine.Frame();
				Engine.Frame();
			}
			else Console.WriteLine("unknown command: " + w[0]);
		}
		catch (Exception e) {
			// Only the message is printed, and the loop in Main goes on with the next line.
			Console.WriteLine(e.Message);
		}
	}

	/// <summary>
	/// Invariant culture, so 0.5 parses the same on every locale.
	/// </summary>
	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>
	/// Matches a name or "#" plus an instance id; sorting on !activeInHierarchy puts active objects
	/// first, and because OrderBy is stable, scene order decides among equals, so an inactive
	/// object is still returned when no active one matches.
	/// </summary>
	static GameObject Find(string name) =>
		Engine.scene.Where(o => o.name == name || "#" + o.GetInstanceID() == name).OrderBy(o => !o.activeInHierarchy).FirstOrDefault()
		?? throw new ArgumentException("no object: " + name);

	/// <summary>The middle of a text's box, or where the camera sees the object's centre.</summary>
	static Vector3 Screen_point(GameObject o) {
		var g = o.guiText;
		if (g == null) return Camera.main.WorldToScreenPoint(o.transform.position);
		// Half a text's width is a quarter of fontSize per character, since GUIText counts half of
		// fontSize per character: Start at (0.05, 0.65) with fontSize 80 and five letters gives
		// (40 + 100, 390 + 40) = (140, 430).
		return new Vector3(o.transform.position.x * Screen.width + g.pixelOffset.x + g.fontSize * g.text.Length / 4f,
			o.transform.position.y * Screen.height + g.pixelOffset.y + g.fontSize / 2f, 0);
	}

	static void Show(GameObject o, string indent) {
		var line = $"{indent}#{o.GetInstanceID()} {o.name} active={o.active} tag={o.tag} position={o.transform.position}";
		if (o.guiText is GUIText g) line += $" text=\"{g.text}\" fontSize={g.fontSize} pixelOffset={g.pixelOffset}";
		if (o.renderer is Renderer r) line += $" texture={r.material.mainTexture?.name} shader={r.material.shader.name} alpha={r.material.color.a}";
		if (o.GetComponent<Rigidbody>() is Rigidbody b) line += $" velocity={b.velocity}";
		Console.WriteLine(line);
		foreach (Transform child in o.transform) Show(child.gameObject, indent + "  ");
	}

	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged") {
		var o = new GameObject(name) { tag = tag };
		// The parent is set before the position, so the world position passed in is stored as an
		// offset from the parent.
		o.transform.parent = parent?.transform;
		o.transform.position = new Vector3(x, y, z);
		return o;
	}

	/// <summary>A text at viewport (x, y), scaled by Gui_scale when it starts.</summary>
	static GameObject Text(string name, GameObject parent, float x, float y, string text) {
		var o = Make(name, parent, x, y);
		var g = o.AddComponent<GUIText>();
		g.text = text;
		g.fontSize = 20;
		o.AddComponent<Gui_scale>();
		return o;
	}

	static GameObject Solid(GameObject o, Texture texture = null, float alpha = 1) {
		o.AddComponent<Collider>();
		var r = o.AddComponent<Renderer>();
		r.material.mainTexture = texture;
		r.material.color = new Color(1, 1, 1, alpha);
		return o;
	}

	static void Assets() {
		// Builds Part_new_1 to Part_new_5, each with four half-transparent blocks tagged idle at
		// the shape's digit positions.
		for (int k = 1; k <= 5; k++) {
			var piece = Make("Part_new_" + k);
			piece.AddComponent<Spawn>();
			for (int j = 0; j < 4; j++)
				Solid(Make("Block", piece, shapes[k - 1][2 * j] - '0', shapes[k - 1][2 * j + 1] - '0', 0, "idle"), colours[(k + j) % 3], 0.5f)
					.AddComponent<Block_new>();
			// Resources.Add takes the piece and its blocks out of the scene, so it exists only as
			// a prefab that Instantiate copies.
			Resources.Add(piece.name, piece);
		}
		var simple = Make("Part_simple");
		simple.AddComponent<Spawn>();
		// Three cubes at x = 0, 1 and 2, each with a Trigger child at the same place carrying a
		// Collider and Block_trigger.
		for (int j = 0; j < 3; j++) {
			var cube = Solid(Make("Cube", simple, j), colours[j / 2]);
			cube.AddComponent<Cube>();
			Make("Trigger", cube, j).AddComponent<Collider>().gameObject.AddComponent<Block_trigger>();
		}
		Resources.Add("Part_simple", simple);
		var particle = Make("Particle");
		particle.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		particle.AddComponent<Renderer>();
		particle.AddComponent<Rigidbody>();
		particle.AddComponent<Particle>();
		Resources.Add("Particle", particle);
		foreach (var clip in new[] { "Fall", "Tick", "Smash" }) Resources.Add(clip, new AudioClip { name = clip });
	}

	static void Menu_level() {
		var camera = Make("Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<Menu>();
		Solid(Make("Sound", null, 0, -8, 20)).transform.localScale = new Vector3(2, 2, 1);
		var main = Make("Main_menu");
		Text("Title", main, 0.05f, 0.82f, "blocks").tag = "title";
		Text("Start", main, 0.05f, 0.65f, "start");
		Text("Score", main, 0.05f, 0.5f, "scores");
		Text("Ach", main, 0.05f, 0.35f, "awards");
		Text("Exit", main, 0.05f, 0.2f, "exit");
		var select = Make("Select_dif");
		Text("Easy_dif", select, 0.55f, 0.65f, "easy");
		Text("Medium_dif", select, 0.55f, 0.5f, "medium");
		Text("Insane_dif", select, 0.55f, 0.35f, "insane");
		Text("Back_dif", select, 0.55f, 0.2f, "back");
		var scores = Make("Score_menu");
		Text("Easy", scores, 0.55f, 0.65f, "");
		Text("Medium", scores, 0.55f, 0.5f, "");
		Text("Insane", scores, 0.55f, 0.35f, "");
		Text("Back_score", scores, 0.55f, 0.2f, "back");
		var achievements = Make("Achievements");
		achievements.AddComponent<Achbtns>().ach_textures = Enumerable.Range(0, 7).Select(i => new Texture2D { name = "ach" + i }).ToArray();
		for (int i = 1; i <= 6; i++) Make("Ach_btn_" + i, achievements, 3 * i - 10, 5, 20).AddComponent<Renderer>();
		Text("Back_ach", achievements, 0.55f, 0.2f, "back");
	}

	static void Round_level() {
		var camera = Make("Main_Camera");
		camera.AddComponent<Camera>();
		camera.AddComponent<Control>();
		Solid(Make("wall1", tag: "wall"));
		Solid(Make("wall2", tag: "wall"));
		Solid(Make("Floor", null, 0, -1, 0)).transform.localScale = new Vector3(20, 1, 1);
		var main = Make("Main");
		Text("Score_count", main, 0.02f, 0.98f, "0").guiText.pixelOffset = new Vector2(0, -20);
		Make("Pause_btn", main).AddComponent<Pause_btn>();
		var pause = Make("Pause_menu");
		Text("Restart_btn2", pause, 0.3f, 0.6f, "restart");
		Text("Menu_btn2", pause, 0.3f, 0.45f, "menu");
		Text("Cont_btn", pause, 0.3f, 0.3f, "continue");
		var over = Make("Over_menu");
		Text("Your_score", over, 0.3f, 0.75f, "");
		Text("Restart_btn", over, 0.3f, 0.6f, "restart");
		Text("Menu_btn", over, 0.3f, 0.45f, "menu");
		// Random.Range's upper bound is exclusive, so one of Part_new_1 to Part_new_5 drops from
		// (0, 13.5, 0).
		Object.Instantiate(Resources.Load("Part_new_" + Random.Range(1, 6)), new Vector3(0, 13.5f, 0), Quaternion.identity);
	}

	static void Simple_level() {
		Make("Camera", null, 0, 5, -30).AddComponent<Camera>();
		Make("Level").AddComponent<Level_script>();
		Solid(Make("Floor", null, 0, -1, 0)).transform.localScale = new Vector3(20, 1, 1);
		Object.Instantiate(Resources.Load("Part_simple"), new Vector3(0, 2, 0), Quaternion.identity);
	}
}
