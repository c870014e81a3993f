/*
 * Unlocks achievements on a menu screen: Start reads the best scores per difficulty and the total
 * play time from PlayerPrefs, then textures buttons Ach_btn_1 to Ach_btn_6 and dims the locked
 * ones to half alpha.
 */
using UnityEngine;

public class Achbtns : MonoBehaviour {

	public Texture2D[] ach_textures;
	/// <summary>
	/// Sized 7 so that indexes 1 to 6 match the button numbers; slot 0 is never set or read.
	/// </summary>
	bool[] unlocks = new bool[7];
	// Use this for initialization
	void Start () {

        if (PlayerPrefs.GetInt("Score0") > 1000)
            unlocks[1] = true;
        if (PlayerPrefs.GetInt("Score1") > 500)
            unlocks[2] = true;
        if (PlayerPrefs.GetInt("Score2") > 250)
            unlocks[3] = true;
        if (PlayerPrefs.GetInt("Score0") > 10500 || PlayerPrefs.GetInt("Score1") > 10500 || PlayerPrefs.GetInt("Score2") > 10500)
            unlocks[4] = true;
        if (PlayerPrefs.GetFloat("time")  > 7200)
            unlocks[5] = true;
        if (PlayerPrefs.GetFloat("time") > 36000)
            unlocks[6] = true;

		for (int i = 1; i <= 6; i++) {
			
			GameObject btn = GameObject.Find("Ach_btn_" + i);
			btn.renderer.material.SetTexture("_MainTex", ach_textures[i]);

		   if (unlocks[i] == false) {
				Color  c = btn.renderer.material.color;
				c.a = 0.5f;
				btn.renderer.material.color = c;
			}
		}
	}
	
	
	void Update () {
	
	}
}
