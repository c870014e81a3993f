/*
 * Attaches to an object but does nothing; both methods are empty.
 */
using UnityEngine;

public class Trigger_zone : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
