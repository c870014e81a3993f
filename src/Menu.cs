/*
 * Runs the main menu. Start sets the Sound toggle's alpha from the muted pref, fills the
 * best-score labels and hides the achievements, score and difficulty panels. On each click, Update
 * raycasts for the Sound toggle, then hit-tests GUIText buttons, each only while its panel is
 * active. These buttons switch panels, store the difficulty and load scene 1, or quit.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour {
	GameObject start,ach_btn,score,exit,main;
    GameObject ach, menu, score_menu;
    GameObject back_ach, back_dif, back_score;
	GameObject easy_dif, medium_dif, insane_dif, select_dif;
	RaycastHit hit;
	void Start () {
		GameObject snd = GameObject.Find("Sound");

		// A muted value of 1 means sound is off and is shown at half alpha; the play scripts play
		// sounds only when the value is 0.
		if (PlayerPrefs.GetInt("muted") == 1)
		{
			Color c = snd.renderer.material.color;
			c.a = 0.5f;
			snd.renderer.material.color = c;
		}
		else
		{
			Color c = snd.renderer.material.color;
			c.a = 1.0f;
			snd.renderer.material.color = c;
		}
		select_dif = GameObject.Find("Select_dif");
		easy_dif = GameObject.Find("Easy_dif");
		medium_dif =  GameObject.Find("Medium_dif");
		insane_dif = GameObject.Find("Insane_dif");
		back_score = GameObject.Find("Back_score");
		back_dif = GameObject.Find("Back_dif");
		back_ach = GameObject.Find("Back_ach");
		start = GameObject.Find("Start");
		ach_btn = GameObject.Find("Ach");
		score = GameObject.Find("Score");
		exit = GameObject.Find("Exit");
		main = GameObject.Find("Main_menu");
		menu = GameObject.Find("Menu");
		ach = GameObject.Find("Achievements");
        score_menu = GameObject.Find("Score_menu");
		
		GameObject easy = GameObject.Find("Easy");
		// Score0, Score1 and Score2 hold the easy, medium and insane bests, which
		// Control.Save_results writes according to the dif value.
		easy.guiText.text = "easy: " + PlayerPrefs.GetInt("Score0");
		GameObject insane = GameObject.Find("Insane");
		insane.guiText.text = "insane: " + PlayerPrefs.GetInt("Score2");
		GameObject medium = GameObject.Find("Medium");
		medium.guiText.text = "medium: " + PlayerPrefs.GetInt("Score1");
        ach.active = false;
        score_menu.active = false;
		select_dif.active = false;

	}
	IEnumerator Clicked (GameObject button) {
		button.transform.localScale -= new Vector3 (0.5f, 0.5f, 0);
		yield return new WaitForSeconds (0.5f);
		button.transform.localScale += new Vector3 (0.5f, 0.5f, 0);
	}
	void Update () {
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

		if (Input.GetMouseButtonDown (0))
		{
			// Raycasting up to 600 units finds 3D objects such as the Sound toggle; the GUIText
			// buttons are tested with HitTest on the screen position instead.
			if (Physics.Raycast(ray, out hit, 600))
			{
				if (hit.collider.gameObject.name == "Sound")
				{
					
					GameObject snd = GameObject.Find("Sound");
							
					if (PlayerPrefs.GetInt("muted") == 0)
					{
							PlayerPrefs.SetInt("muted", 1);
							Color c = snd.renderer.material.color;
							c.a = 0.5f;
							snd.renderer.material.color = c;
					}
					else
					{
							PlayerPrefs.SetInt("muted", 0);
							Color c = snd.renderer.material.color;
							c.a = 1.0f;
							snd.renderer.material.color = c;
					}

				}
			}
			// The dif value set here (0, 1 or 2) picks which Score key the play scene updates.
			if (easy_dif.guiText.HitTest (Input.mousePosition) && select_dif.active)
			{
				
				PlayerPrefs.SetInt("dif", 0);
				Application.LoadLevel(1);
				
			}
			if (medium_dif.guiText.HitTest (Input.mousePosition) && select_dif.active)
			{
				PlayerPrefs.SetInt("dif", 1);
				Application.LoadLevel(1);
			}
			if (insane_dif.guiText.HitTest (Input.mousePosition) && select_dif.active)
			{
				
				PlayerPrefs.SetInt("dif", 2);
				Application.LoadLevel(1);
			}
			// The back buttons are tested before Start, Score and Ach and make main active again,
			// so a main-menu button under the same click point would also fire on this click.
			if (back_dif.guiText.HitTest(Input.mousePosition) && select_dif.active)
			{
				select_dif.active = false;
				main.active = true;
			}
			if (back_ach.guiText.HitTest(Input.mousePosition) && ach.active)
			{
				ach.active = false;
				main.active = true;
			}
			if (back_score.guiText.HitTest(Input.mousePosition) && score_menu.active)
			{
				score_menu.active = false;
				main.active = true;
			}
			if (start.guiText.HitTest(Input.mousePosition) && main.active)
			{
				select_dif.active = true;
				main.active = false;
            }
            if (score.guiText.HitTest(Input.mousePosition) && main.active)
            {
                
                main.active = false;
                score_menu.active = true;
            }
            if (ach_btn.guiText.HitTest(Input.mousePosition) && main.active)
            {
                
                main.active = false;
                ach.active = true;
            }
            if (exit.guiText.HitTest(Input.mousePosition) && main.active)
            {
                // Application.Quit has no effect when running in the editor.
                Application.Quit();
            }
        }
	}
}
