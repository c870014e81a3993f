using UnityEngine;

/// <summary>
/// Pins the button to the top-right corner of the screen.
/// </summary>
public class Pause_btn : MonoBehaviour {
	// Use this for initialization
	void Start () {
		gameObject.transform.position = new Vector3 (1, 1,0);
	}
	// Update is called once per frame
	void Update () {
	
	}
}
