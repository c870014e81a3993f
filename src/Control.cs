/*
 * Runs the play scene. Start puts the side walls at the top screen corners, adds three audio
 * sources that blocks reach through static fields, and hides the pause and game-over menus. Blocks
 * call Add_score and Game_over statically. FixedUpdate copies current_score into the on-screen
 * text. Update handles pausing and menu clicks, and Save_results stores the play time and the best
 * score for the chosen difficulty before a scene reload.
 */
using UnityEngine;
using System.Collections;

public class Control : MonoBehaviour {

	GUIText score;
	public static int counter;
	public static int current_score = 0;
	GameObject particle;
	GameObject main, pause_menu, menu_btn,menu_btn2, restart_btn, cont_btn, restart_btn2;
	public static GameObject over_menu, your_score;
	RaycastHit hit;
	float time;
	public static float sound_time;
	public static AudioSource audioSource;
	public static AudioSource audioSource2;
	public static AudioSource audioSource3;
	void Start () {

		// Viewport x values 0 and 1 at y 1 are the top-left and top-right corners, placed 90 units
		// in front of the camera.
		GameObject.Find ("wall1").transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0, 1.0f,90));
		GameObject.Find ("wall2").transform.position = Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 1.0f,90)); 

		sound_time = Time.time;
		GameObject MainCamera = GameObject.Find ("Main_Camera");
		audioSource = MainCamera.AddComponent <AudioSource>();
		audioSource.clip = Resources.Load ("Fall") as AudioClip;
		audioSource2 = MainCamera.AddComponent <AudioSource>();
		audioSource2.clip = Resources.Load ("Tick") as AudioClip;
		audioSource3 = MainCamera.AddComponent <AudioSource>();
		audioSource3.clip = Resources.Load ("Smash") as AudioClip;
		// Session start; Save_results adds Time.time minus this to the stored total play time.
		time = Time.time;
		restart_btn = GameObject.Find("Restart_btn");	//RESTART
		restart_btn2 = GameObject.Find("Restart_btn2");	//RESTART 2
		menu_btn = GameObject.Find("Menu_btn");	//MENU
		menu_btn2 = GameObject.Find("Menu_btn2");	//MENU 2
		cont_btn = GameObject.Find("Cont_btn");	//CONTINUE
		your_score = GameObject.Find("Your_score");
		score = GameObject.Find("Score_count").guiText;
		main = GameObject.Find("Main");
		pause_menu = GameObject.Find("Pause_menu");
		over_menu = GameObject.Find("Over_menu");


		pause_menu.active = false;
		over_menu.active = false;
		
	}
	
	void FixedUpdate () {
		// Comparing first means the pulse starts only when the score has changed, for example when
		// Add_score moves it from 6 to 9.
		if (score.text != current_score.ToString())
			StartCoroutine(Clicked());
		score.text = current_score.ToString();
	}
	void Save_results () {
		PlayerPrefs.SetFloat("time" , PlayerPrefs.GetFloat("time") + (Time.time - time));
		if (PlayerPrefs.GetInt("dif") == 0 && PlayerPrefs.GetInt("Score0") < current_score)
			PlayerPrefs.SetInt("Score0" , current_score);
		if (PlayerPrefs.GetInt("dif") == 1 && PlayerPrefs.GetInt("Score1") < current_score)
			PlayerPrefs.SetInt("Score1" , current_score);
		if (PlayerPrefs.GetInt("dif") == 2 && PlayerPrefs.GetInt("Score2") < current_score)
			PlayerPrefs.SetInt("Score2" , current_score);
	}
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape) && over_menu.active == false) {
			if (pause_menu.active == false) {
				main.active = false;
				pause_menu.active = true;
				// A near-zero scale pauses play; resume and restart set the scale to 2.0.
				Time.timeScale = 0.0001f;
			}
			else {
				main.active = true;
				pause_menu.active = false;
				Time.timeScale = 2.0f;
			}
		}
		if (Input.GetMouseButtonDown (0)) {
			if (over_menu.active == true) {
				if (restart_btn.guiText.HitTest (Input.mousePosition)) {
					Application.LoadLevel(1);
					Time.timeScale = 2.0f;
					Save_results();
					// current_score is static and lasts across scene loads, so it is zeroed here
					// after Save_results has read it.
					current_score = 0;
				}
				if (menu_btn.guiText.HitTest (Input.mousePosition)) {
					Time.timeScale = 2.0f;
					Application.LoadLevel(0);
					Save_results();	
					current_score = 0;
				}
			}
			if (pause_menu.active == true) {
				if (restart_btn2.guiText.HitTest (Input.mousePosition)) {
					Application.LoadLevel(1);
					Time.timeScale = 2.0f;
					Save_results();
					current_score = 0;
				}
				if (menu_btn2.guiText.HitTest (Input.mousePosition)) {
					Time.timeScale = 2.0f;
					Save_results();
					current_score = 0;
					Application.LoadLevel(0);
				}
				if (cont_btn.guiText.HitTest (Input.mousePosition)) {
					print ("wat");
					main.active = true;
					pause_menu.active = false;
					Time.timeScale = 2.0f;
				}

			}
		}
	}
	IEnumerator Clicked () {
		score.fontSize += 9;
		// After 0.3 seconds the same size and vector are undone, so overlapping pulses still bring
		// the text back to its base size and position.
		score.pixelOffset -= new Vector2 (1, -2);
		yield return new WaitForSeconds (0.3f);
		score.fontSize -= 9;
		score.pixelOffset += new Vector2 (1, -2);
	}
	public static void Game_over () {
		your_score.guiText.text = "your score: " + current_score;
		// Uses a separate Score key, apart from the per-difficulty keys that Save_results writes.
		if (PlayerPrefs.GetInt("Score") < current_score)
			PlayerPrefs.SetInt("Score", current_score);
		over_menu.active = true;
	}
	public static void Add_score () {
		current_score +=3;
	}
}
