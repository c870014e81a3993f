/*
 * Drives a simpler block type. Its first collision spawns Part_simple at (3, 15, 0) once per
 * parent Spawn. While tagged green_active, it checks every half second whether more than one of
 * the colliders found within 12 units at Start is green_active, and destroys itself if so.
 */
using UnityEngine;



public class Cube : MonoBehaviour {
	public static bool stop_spam = false;
	Vector3 st_pos;
	Collider[] colliders;
	float cooldown;
	int i;
	// Use this for initialization
	void Start () {
		st_pos = new Vector3 (3, 15, 0);
		colliders = Physics.OverlapSphere(transform.position, 12f);
		cooldown = Time.time;
	}


	void Spawn_detail () {
		Instantiate(Resources.Load("Part_simple"), st_pos, Quaternion.identity);
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		if (gameObject.tag == "green_active")
			ColliderCheck();


	}

	
	void ColliderCheck () {
		if (Time.time - cooldown > 0.5f) {
			foreach(var hit in colliders) {
				if(hit != null && hit.tag == "green_active")
					i++;
			}
			cooldown = Time.time;
			if (i > 1)
				Destroy (gameObject);
			i=0;
		}
	}
	void OnCollisionEnter (Collision collision) {
		Spawn spawn = transform.parent.gameObject.GetComponent<Spawn>();
		if (spawn.spawned == false) {
			Spawn_detail();
			spawn.spawned = true;		
		}
	}
}
