/*
 * Pairs the trigger colliders of coloured blocks. Start names each trigger after its parent's
 * texture. While the piece reports spawned, two overlapping triggers of the same colour tag the
 * parent as active for that colour and make it self-illuminated. When they separate, the parent
 * returns to Untagged with the plain Diffuse shader.
 */
using UnityEngine;

public class Block_trigger : MonoBehaviour {

	Spawn spawn;
	bool spawned;

	void Start () {
		// The trigger sits two levels below the piece object that holds Spawn.
		spawn=transform.parent.parent.gameObject.GetComponent<Spawn>();
		// A texture with any other name leaves the trigger's own name in place, so it never
		// matches in the checks below.
		if(transform.parent.gameObject.renderer.material.mainTexture.name == "green") 
			transform.gameObject.name = "green_trigger";
		if(transform.parent.gameObject.renderer.material.mainTexture.name == "purple") 
			transform.gameObject.name = "purple_trigger";
		if(transform.parent.gameObject.renderer.material.mainTexture.name == "red") 
			transform.gameObject.name = "red_trigger";
	}
	
	void Update () {
		// Copied every frame so that the trigger callbacks read the piece's current flag.
		spawned = spawn.spawned;
	}


	void OnTriggerStay(Collider other) {
		if(this.gameObject.name == "green_trigger" && other.gameObject.name == "green_trigger" && spawned) {
			transform.parent.tag = "green_active";
			transform.parent.gameObject.renderer.material.shader = Shader.Find("Self-Illumin/Diffuse");	
		}
		if(this.gameObject.name == "red_trigger" && other.gameObject.name == "red_trigger" && spawned) {
			transform.parent.tag = "red_active";
			transform.parent.gameObject.renderer.material.shader = Shader.Find("Self-Illumin/Diffuse");	
		}
		if(this.gameObject.name == "purple_trigger" && other.gameObject.name == "purple_trigger" && spawned) {
			transform.parent.tag = "purple_active";
			transform.parent.gameObject.renderer.material.shader = Shader.Find("Self-Illumin/Diffuse");	
		}
	}
	
	void OnTriggerExit(Collider other) {
		if(this.gameObject.name == "green_trigger" && other.gameObject.name == "green_trigger" && spawned) {
			transform.parent.tag = "Untagged";
			transform.parent.gameObject.renderer.material.shader = Shader.Find("Diffuse");	
		}
		
		if(this.gameObject.name == "red_trigger" && other.gameObject.name == "red_trigger" && spawned) {
			transform.parent.tag = "Untagged";
			transform.parent.gameObject.renderer.material.shader = Shader.Find("Diffuse");	
		}
		
		if(this.gameObject.name == "purple_trigger" && other.gameObject.name == "purple_trigger" && spawned) {
			transform.parent.tag = "Untagged";
			transform.parent.gameObject.renderer.material.shader = Shader.Find("Diffuse");	
		}
	}
}
