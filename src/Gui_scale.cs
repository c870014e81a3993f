/*
 * Scales a GUIText to the screen width. Font size is the width divided by 10, by 15 for the score
 * counter or by 8 for titles, and the editor pixel offsets are multiplied by the width.
 */
using UnityEngine;

public class Gui_scale : MonoBehaviour {
	float offsety, offsetx;
    int number = 10;
	// Use this for initialization
	void Start () {
        if (gameObject.name == "Score_count")
            number = 15;
        if (gameObject.tag == "title")
            number = 8;
		offsety = guiText.pixelOffset.y;
		offsetx = guiText.pixelOffset.x;
		guiText.fontSize = Screen.width/number;
	guiText.pixelOffset = new Vector2(offsetx*Screen.width/200.0f, (Screen.width/100.0f)*offsety/2);
	}
	
	// Update is called once per frame
	void Update () {

    }
}
