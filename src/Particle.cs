/*
 * Throws a shard with random velocity and spin, shrinks it by 0.01 per physics step until its
 * scale reaches about 0.1, and destroys it after nine seconds.
 */
using UnityEngine;

public class Particle : MonoBehaviour {

	// Use this for initialization
	void Start () {
		rigidbody.velocity = new Vector3(Random.Range(-15,15),Random.Range(-15,15), Random.Range(-10,-5));
		rigidbody.AddTorque (Random.Range(-40,40), Random.Range(-40,40), Random.Range(-40,40));
		Destroy (gameObject, 9.0f);
	}
	void FixedUpdate () {
		if (gameObject.transform.localScale.x > 0.1) gameObject.transform.localScale -= new Vector3(0.01f, 0.01f, 0.01f);
	}
}
