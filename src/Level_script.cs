/*
 * Remove destroys every object tagged green_active or purple_active for the colour passed in; any
 * other colour string does nothing.
 */
using UnityEngine;


public class Level_script : MonoBehaviour {
	public static int green_count = 0;
	public static int  purple_count;

	void Start () {
	
	}
	

	void FixedUpdate () {
		
	}
	void Remove (string color) {
		if (color == "green") {
			GameObject[] obj = GameObject.FindGameObjectsWithTag("green_active");
			foreach (GameObject o in obj) Destroy(o);
		}
		if (color == "purple") {
			GameObject[] obj = GameObject.FindGameObjectsWithTag("purple_active");
			foreach (GameObject o in obj) Destroy(o);	
		}

	}
}
