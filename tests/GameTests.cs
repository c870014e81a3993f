/*
 * Drives the game through Host.Do commands and a few direct calls on Control, then checks the
 * scene, PlayerPrefs, text and material values, and the sound lines printed to standard output.
 * The tests share static engine state (the scene list, Time, PlayerPrefs, Input, Console), so
 * parallel runs are turned off, and the constructor resets what the tests depend on before
 * Host.Begin loads level 0. Objects are reached by name with Obj, or by "#" plus instance id
 * through Id where several share a name, as cloned blocks do. A wait of 0.02 is one frame, or 0.04
 * s of game time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the run as the example does, in level 0 with empty PlayerPrefs.</summary>
public class GameTests {
	readonly StringWriter output = new StringWriter();

	public GameTests() {
		// xUnit builds a new instance for each test, so each test captures only its own output.
		Console.SetOut(output);
		PlayerPrefs.DeleteAll();
		// current_score is static and outlives level loads, so it is cleared here.
		Control.current_score = 0;
		Engine.quit = false;
		Host.Begin();
	}

	static void Do(string line) => Host.Do(line);
	/// <summary>
	/// Takes the first match in scene order, active or not, unlike Host's Find, which prefers
	/// active objects.
	/// </summary>
	static GameObject Obj(string name) => Engine.scene.First(o => o.name == name);
	static string Id(GameObject o) => "#" + o.GetInstanceID();
	/// <summary>
	/// Piece roots are clones such as Part_new_3(Clone); the prefabs are out of the scene, so only
	/// placed pieces match.
	/// </summary>
	static List<GameObject> Pieces => Engine.scene.Where(o => o.name.StartsWith("Part_")).ToList();
	static List<GameObject> Blocks(GameObject piece) => piece.transform.Cast<Transform>().Select(t => t.gameObject).ToList();
	static Texture Texture(GameObject o) => o.renderer.material.mainTexture;
	int Sounds(string clip) => Regex.Matches(output.ToString(), "sound " + clip).Count;
	/// <summary>
	/// Sets the block at (0, 1, 0) and reports a contact with Floor, the step the tests use to make
	/// the next piece appear.
	/// </summary>
	static void Land(GameObject block) {
		Do($"move {Id(block)} 0 1 0");
		Do($"touch {Id(block)} Floor");
	}

	[Fact]
	public void Sound_button_toggles_muted() {
		Do("click Sound");
		Assert.Equal(1, PlayerPrefs.GetInt("muted"));
		Assert.Equal(0.5f, Obj("Sound").renderer.material.color.a);
		Do("click Sound");
		Assert.Equal(0, PlayerPrefs.GetInt("muted"));
		Assert.Equal(1f, Obj("Sound").renderer.material.color.a);
		// A raw click near the top-right corner, away from the Sound button, must leave muted
		// unchanged.
		Input.mousePosition = new Vector3(790, 590, 0);
		Input.clicked = true;
		Engine.Frame();
		Assert.Equal(0, PlayerPrefs.GetInt("muted"));
		// Set before the reload, so the Sound button is built already dimmed.
		PlayerPrefs.SetInt("muted", 1);
		Do("level 0");
		Assert.Equal(0.5f, Obj("Sound").renderer.material.color.a);
	}

	[Fact]
	public void Menu_panels_open_and_return() {
		PlayerPrefs.SetInt("Score0", 7);
		PlayerPrefs.SetInt("Score1", 8);
		PlayerPrefs.SetInt("Score2", 9);
		Do("level 0");
		// Each tuple holds a button, the panel it opens and the back button that closes that
		// panel.
		foreach (var (button, panel, back) in new[] { ("Start", "Select_dif", "Back_dif"), ("Score", "Score_menu", "Back_score"), ("Ach", "Achievements", "Back_ach") }) {
			Do("click " + button);
			Assert.False(Obj("Main_menu").active);
			Assert.True(Obj(panel).active);
			Do("click " + back);
			Assert.True(Obj("Main_menu").active);
			Assert.False(Obj(panel).active);
		}
		Assert.Equal(new[] { "easy: 7", "medium: 8", "insane: 9" }, new[] { "Easy", "Medium", "Insane" }.Select(n => Obj(n).guiText.text));
		// Exit is expected to end the run by setting Engine.quit, as Application.Quit does here.
		Do("click Exit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void Difficulty_is_saved_and_the_round_loads() {
		foreach (var (button, dif) in new[] { ("Easy_dif", 0), ("Medium_dif", 1), ("Insane_dif", 2) }) {
			Do("level 0");
			Do("click Start");
			Do("click " + button);
			Assert.Equal(dif, PlayerPrefs.GetInt("dif"));
			// Only Round_level builds Main_Camera, so its presence shows that level 1 loaded.
			Assert.Contains(Engine.scene, o => o.name == "Main_Camera");
		}
	}

	[Fact]
	public void Achievements_grey_out_unmet_rules() {
		PlayerPrefs.SetInt("Score0", 1001);
		PlayerPrefs.SetInt("Score1", 500);
		PlayerPrefs.SetInt("Score2", 251);
		PlayerPrefs.SetFloat("time", 7201);
		Do("level 0");
		Do("click Ach");
		// One frame lets the panel's scripts run before the textures and alphas are read; alpha 1
		// marks a rule met and 0.5 a rule not met.
		Do("wait 0.02");
		var alphas = new[] { 1f, 0.5f, 1f, 0.5f, 1f, 0.5f };
		for (int i = 1; i <= 6; i++) {
			Assert.Equal("ach" + i, Texture(Obj("Ach_btn_" + i)).name);
			Assert.Equal(alphas[i - 1], Obj("Ach_btn_" + i).renderer.material.color.a);
		}
	}

	[Fact]
	public void Texts_scale_to_the_width_and_the_pause_button_sits_in_the_corner() {
		Assert.Equal(80, Obj("Start").guiText.fontSize);
		Assert.Equal(100, Obj("Title").guiText.fontSize);
		Do("level 1");
		var score = Obj("Score_count").guiText;
		Assert.Equal(53, score.fontSize);
		Assert.Equal(new Vector2(0, -80), score.pixelOffset);
		// Position (1, 1) is the top-right corner in viewport terms.
		Assert.Equal(new Vector3(1, 1, 0), Obj("Pause_btn").transform.position);
	}

	[Fact]
	public void Round_starts_with_walls_sounds_hidden_menus_and_a_pulsing_score() {
		Do("level 1");
		Vector3 left = Camera.main.WorldToScreenPoint(Obj("wall1").transform.position), right = Camera.main.WorldToScreenPoint(Obj("wall2").transform.position);
		// With the stub camera's 60 degree view and the 4:3 screen, screen x 0 at depth 90 means
		// 90 × tan 30° × 4/3 ≈ 69.3 units left of the camera, so the walls are expected that far
		// out on each side.
		Assert.Equal((0, 800, 90, 90), (Math.Round(left.x), Math.Round(right.x), Math.Round(left.z), Math.Round(right.z)));
		Assert.Equal(new[] { "Fall", "Tick", "Smash" }, new[] { Control.audioSource, Control.audioSource2, Control.audioSource3 }.Select(s => s.clip.name));
		Assert.Same(Obj("Main_Camera"), Control.audioSource3.gameObject);
		Assert.False(Obj("Pause_menu").active);
		Assert.False(Obj("Over_menu").active);
		var score = Obj("Score_count").guiText;
		// Add_score is expected to add 3 and pulse the text: one frame later the text is larger
		// and shifted, and 8 frames after that it is back to 53 at (0, -80).
		Control.Add_score();
		Do("wait 0.02");
		Assert.Equal(("3", 62, new Vector2(-1, -78)), (score.text, score.fontSize, score.pixelOffset));
		Do("wait 0.16");
		Assert.Equal(("3", 53, new Vector2(0, -80)), (score.text, score.fontSize, score.pixelOffset));
	}

	[Fact]
	public void Landing_spawns_the_next_piece_once() {
		Do("level 1");
		var blocks = Blocks(Pieces[0]);
		foreach (var b in blocks) Do($"move {Id(b)} 0 1 0");
		// Contacts with a block of the same piece and with a wall must not spawn anything.
		Do($"touch {Id(blocks[0])} {Id(blocks[1])}");
		Do($"touch {Id(blocks[0])} wall1");
		Assert.Single(Pieces);
		Do($"touch {Id(blocks[0])} Floor");
		// Two floor contacts still give only one new piece and one Tick sound.
		Do($"touch {Id(blocks[1])} Floor");
		Assert.Equal(2, Pieces.Count);
		Assert.Equal(new Vector3(0, 13.5f, 0), Pieces[1].transform.position);
		Assert.Equal(1, Sounds("Tick"));
	}

	[Fact]
	public void Same_colour_blocks_link_score_and_clear() {
		Do("level 1");
		var first = Blocks(Pieces[0]);
		// Blocks 0 and 3 of a piece share a colour for every k, since (k + 0) % 3 equals (k + 3) %
		// 3 in Host's colour rule.
		GameObject a = first[0], c = first[3];
		Land(first[1]);
		var b = Blocks(Pieces[1]).First(x => Texture(x) == Texture(a));
		foreach (var x in new[] { a, b, c }) Do($"move {Id(x)} 0 1 0");
		Do($"touch {Id(a)} {Id(c)}");
		Assert.Equal(("connected", "connected"), (a.tag, c.tag));
		Do($"touch {Id(b)} {Id(a)}");
		// Two contacts from b must make a and b active, lit and opaque, with two Smash sounds.
		Do($"touch {Id(b)} {Id(a)}");
		Assert.Equal(("active", "active"), (a.tag, b.tag));
		Assert.All(new[] { a, b }, x => Assert.Equal(("Self-Illumin/Diffuse", 1f), (x.renderer.material.shader.name, x.renderer.material.color.a)));
		Assert.Equal(2, Sounds("Smash"));
		Do($"stay {Id(c)} {Id(a)}");
		Do($"stay {Id(c)} {Id(a)}");
		Assert.Equal(6, Control.current_score);
		// 1.4 s is 70 frames; c must survive them and be gone 5 frames later, while b, which only
		// touched a, stays.
		Do("wait 1.4");
		Assert.Contains(c, Engine.scene);
		Do("wait 0.1");
		Assert.DoesNotContain(a, Engine.scene);
		Assert.DoesNotContain(c, Engine.scene);
		Assert.Contains(b, Engine.scene);
		Assert.Equal(2, Sounds("Fall"));
		var particles = Engine.scene.Where(o => o.name == "Particle(Clone)").ToList();
		// The particles are checked only for a count within a range, and every one must carry a's
		// texture.
		Assert.InRange(particles.Count, 20, 38);
		Assert.All(particles, p => Assert.Same(Texture(a), Texture(p)));
	}

	[Fact]
	public void Particles_fly_shrink_and_vanish() {
		Do("level 1");
		var p = (GameObject)Object.Instantiate(Resources.Load("Particle"), new Vector3(0, 0, 0), Quaternion.identity);
		Do("wait 0.02");
		var v = p.GetComponent<Rigidbody>().velocity;
		Assert.InRange(v.x, -15, 14);
		Assert.InRange(v.y, -15, 14);
		Assert.InRange(v.z, -10, -6);
		// One frame shrinks the scale from 0.5 to 0.48.
		Assert.Equal(0.48f, p.transform.localScale.x, 3);
		Do("wait 4.4");
		// After 220 more frames the scale is about 0.1 and the particle still exists; 10 frames
		// later it is gone.
		Assert.InRange(p.transform.localScale.x, 0.09f, 0.1f);
		Assert.Contains(p, Engine.scene);
		Do("wait 0.2");
		Assert.DoesNotContain(p, Engine.scene);
	}

	[Fact]
	public void A_settled_piece_struck_high_ends_the_round() {
		Do("level 1");
		var first = Blocks(Pieces[0]);
		Land(first[0]);
		// A score of 12 over a stored best of 5 must become the new best, and the round must
		// freeze with timeScale 0.
		Control.current_score = 12;
		PlayerPrefs.SetInt("Score", 5);
		Do($"move {Id(first[1])} 0 4 0");
		Do($"touch {Id(Blocks(Pieces[1])[0])} {Id(first[1])}");
		Assert.True(Obj("Over_menu").active);
		Assert.Equal("your score: 12", Obj("Your_score").guiText.text);
		Assert.Equal(12, PlayerPrefs.GetInt("Score"));
		Assert.Equal(0f, Time.timeScale);
		// A falling piece that first lands high up on the stack ends the round too.
		Do("level 1");
		first = Blocks(Pieces[0]);
		Land(first[0]);
		Do($"move {Id(first[1])} 0 3 0");
		Do($"move {Id(Blocks(Pieces[1])[0])} 0 5 0");
		Do($"touch {Id(Blocks(Pieces[1])[0])} {Id(first[1])}");
		Assert.Equal((true, 2), (Obj("Over_menu").active, Pieces.Count));
	}

	[Fact]
	public void Escape_pauses_and_escape_or_continue_resumes() {
		Do("level 1");
		Do("key Escape");
		// Pausing sets timeScale to 0.0001 rather than 0, and resuming restores the 2 set by
		// Begin.
		Assert.Equal((false, true, 0.0001f), (Obj("Main").active, Obj("Pause_menu").active, Time.timeScale));
		Do("key Escape");
		Assert.Equal((true, false, 2f), (Obj("Main").active, Obj("Pause_menu").active, Time.timeScale));
		Do("key Escape");
		Do("click Cont_btn");
		Assert.Equal((true, false, 2f), (Obj("Main").active, Obj("Pause_menu").active, Time.timeScale));
	}

	[Fact]
	public void Menu_buttons_save_the_round_and_load_a_level() {
		PlayerPrefs.SetInt("dif", 1);
		float played = 0;
		foreach (var (open, button, level) in new[] { ("pause", "Restart_btn2", "Main_Camera"), ("pause", "Menu_btn2", "Main_menu"), ("over", "Restart_btn", "Main_Camera"), ("over", "Menu_btn", "Main_menu") }) {
			Do("level 1");
			var camera = Obj("Main_Camera");
			// With dif 1 each run beats the saved Score1 by 30, so the four runs store 30, 60, 90
			// and 120.
			Control.current_score = 30 + PlayerPrefs.GetInt("Score1");
			// 0.5 s is 25 frames, or 1.0 s of game time, so each run must add more than 0.9 to the
			// saved time.
			Do("wait 0.5");
			if (open == "pause") Do("key Escape"); else Control.Game_over();
			Do("click " + button);
			Assert.DoesNotContain(camera, Engine.scene);
			Assert.Contains(Engine.scene, o => o.name == level);
			Assert.Equal(0, Control.current_score);
			Assert.True(PlayerPrefs.GetFloat("time") > played + 0.9f);
			played = PlayerPrefs.GetFloat("time");
		}
		Assert.Equal(120, PlayerPrefs.GetInt("Score1"));
	}

	[Fact]
	public void Simple_blocks_spawn_once_and_light_same_colour_triggers() {
		Do("level 2");
		var cubes = Blocks(Pieces[0]);
		var triggers = cubes.Select(x => Blocks(x)[0]).ToList();
		// Trigger names follow their cube's colour, and Host gives the three cubes green, green
		// and purple.
		Assert.Equal(new[] { "green_trigger", "green_trigger", "purple_trigger" }, triggers.Select(t => t.name));
		Do($"overlap {Id(triggers[0])} {Id(triggers[1])}");
		Assert.Equal("Untagged", cubes[0].tag);
		Do($"touch {Id(cubes[0])} Floor");
		Do($"touch {Id(cubes[1])} Floor");
		Assert.Equal(2, Pieces.Count);
		// The simple part's next piece appears once, at (3, 15, 0), after two floor contacts.
		Assert.Equal(new Vector3(3, 15, 0), Pieces[1].transform.position);
		var purple = Blocks(Blocks(Pieces[1])[2])[0];
		Do($"overlap {Id(triggers[2])} {Id(purple)}");
		Assert.Equal(("purple_active", "Self-Illumin/Diffuse"), (cubes[2].tag, cubes[2].renderer.material.shader.name));
		Do($"leave {Id(triggers[2])} {Id(purple)}");
		Assert.Equal(("Untagged", "Diffuse"), (cubes[2].tag, cubes[2].renderer.material.shader.name));
		// A neighbour destroyed since the start does not stop the green check.
		Do($"overlap {Id(triggers[2])} {Id(purple)}");
		// The purple cube is removed between the overlaps; the green check must still light the
		// green pair and remove it within 13 frames.
		Do("send Level Remove purple");
		Do($"overlap {Id(triggers[0])} {Id(triggers[1])}");
		Assert.Equal("green_active", cubes[1].tag);
		Do("wait 0.26");
		Assert.DoesNotContain(cubes[0], Engine.scene);
		Assert.DoesNotContain(cubes[1], Engine.scene);
	}

	[Fact]
	public void Remove_message_destroys_one_colour() {
		Do("level 2");
		var cubes = Blocks(Pieces[0]);
		cubes[0].tag = "green_active";
		cubes[2].tag = "purple_active";
		// No cube is red, so Remove red must leave all three.
		Do("send Level Remove red");
		Assert.All(cubes, x => Assert.Contains(x, Engine.scene));
		Do("send Level Remove green");
		Assert.DoesNotContain(cubes[0], Engine.scene);
		Assert.Contains(cubes[2], Engine.scene);
		Do("send Level Remove purple");
		Assert.DoesNotContain(cubes[2], Engine.scene);
	}

	[Fact]
	public void Best_scores_are_raised_never_lowered() {
		PlayerPrefs.SetInt("Score", 20);
		PlayerPrefs.SetInt("Score0", 50);
		Do("level 1");
		Control.current_score = 12;
		Control.Game_over();
		Do("click Menu_btn");
		Assert.Equal((20, 50), (PlayerPrefs.GetInt("Score"), PlayerPrefs.GetInt("Score0")));
	}

	[Fact]
	public void Muted_silences_the_sounds() {
		PlayerPrefs.SetInt("muted", 1);
		Do("level 1");
		var first = Blocks(Pieces[0]);
		Land(first[0]);
		foreach (var x in first) Do($"move {Id(x)} 0 1 0");
		Do($"touch {Id(first[0])} {Id(first[3])}");
		Do($"touch {Id(first[1])} {Id(first[0])}");
		Do($"touch {Id(first[2])} {Id(first[3])}");
		Do($"stay {Id(first[2])} {Id(first[3])}");
		Do("wait 1.6");
		Assert.Equal(2, Pieces.Count);
		Assert.DoesNotContain("sound", output.ToString());
	}

	[Fact]
	public void Escape_is_ignored_once_the_round_is_over() {
		Do("level 1");
		Control.Game_over();
		Time.timeScale = 0;
		// After Game_over, Escape must neither open the pause menu nor change timeScale.
		Do("key Escape");
		Assert.Equal((false, 0f), (Obj("Pause_menu").active, Time.timeScale));
	}

	[Fact]
	public void A_text_on_a_hidden_panel_does_not_react() {
		// Host's Find still returns inactive texts, so these clicks land where the hidden buttons
		// would be drawn; nothing may react.
		Do("click Easy_dif");
		Do("click Back_ach");
		Assert.Equal(0, Engine.scene.Count(o => o.name == "Main_Camera"));
		Assert.False(PlayerPrefs.GetInt("dif") != 0 || Obj("Achievements").active || !Obj("Main_menu").active);
	}

	[Fact]
	public void Contact_rules_for_linking() {
		Do("level 1");
		var blocks = Blocks(Pieces[0]);
		// A contact between blocks of the same piece leaves both idle.
		Do($"touch {Id(blocks[0])} {Id(blocks[1])}");
		Assert.Equal(("idle", "idle"), (blocks[0].tag, blocks[1].tag));
		Do($"touch {Id(blocks[0])} {Id(blocks[3])}");
		Do($"part {Id(blocks[0])} {Id(blocks[3])}");
		Assert.Equal(("idle", "idle"), (blocks[0].tag, blocks[3].tag));
	}
}
