/*
 * Drives one block of a falling piece, sharing the spawned and played flags of the parent's Spawn
 * with the other blocks of that piece. A block's first contact with another piece may spawn the
 * next piece or end the game. Contacts between blocks with the same texture move their tags from
 * idle to connected to active. A block that stays against an active match is scored, lit and
 * removed three seconds later in a burst of particles.
 */
using UnityEngine;

public class Block_new : MonoBehaviour {
	bool in_collision = false;
	bool in_active = false; 
	Texture own_texture;
	Texture other_texture;
    bool rotating = false;
	GameObject particle;
	Shader shader;
	Spawn spawn;
    int[] angles = new int[4] {0, 90, 180, 270};
    int[] angles2 = new int[2] {0, 180};

	void Start_rotation () {
        rotating = true;
        print(rotating);
    }

    void Stop_rotation()
    {
        print(rotating);
    }
	// Use this for initialization
	void Start () {
      
		spawn = transform.parent.gameObject.GetComponent<Spawn>();
		shader = Shader.Find ("Self-Illumin/Diffuse");
	}
	
	// Update is called once per frame
	void Update () {
       if (!spawn.spawned)
       {
			if(Input.GetKey(KeyCode.W)) {
			}
		}
	}
	void FixedUpdate() {

	}

	void Spawn_detail () {
		// Integer Random.Range excludes its max, so this loads Part_new_1 to Part_new_5 at height
		// 13.5, flipping X and Y by 0 or 180 degrees and turning Z by a right angle.
		Instantiate(Resources.Load("Part_new_" + Random.Range(1,6)), new Vector3(0, 13.5f, 0), Quaternion.Euler(angles2[Random.Range(0,2)], angles2[Random.Range(0,2)], angles[Random.Range(0,4)]));
		if (PlayerPrefs.GetInt("muted") == 0)
			Control.audioSource2.PlayOneShot(Control.audioSource2.clip, 0.4f);
	}
	void OnCollisionEnter(Collision collision) {

		/////CHECKING TEXTURES AND COLLIDERS TO WORK OUT GAME OVER/////
		own_texture = renderer.material.GetTexture("_MainTex");
		other_texture = collision.gameObject.renderer.material.GetTexture("_MainTex");
		// Blocks of the same piece share a parent and walls are tagged wall, so neither counts as
		// a landing.
		if (collision.transform.parent != transform.parent && (collision.transform.tag != "wall")) {
			if (spawn.spawned == false) {
				// The first landing spawns exactly one new piece when it is below height 5; the spawned
				// flag blocks repeats and lets a higher first landing end the round below.
				if (transform.position.y < 5) {
					Spawn_detail();		
				}
				spawn.spawned = true;		
			}
			// This also runs right after the flag is set above, so a first landing between heights
			// 3 and 5 both spawns a piece and ends the game.
			if (spawn.spawned) {
				if (transform.position.y > 3) {
					Control.Game_over();
					Time.timeScale = 0.0f;
				}
			}	
		}
		if (own_texture == other_texture) {
			if (collision.gameObject.tag == "idle" && !in_collision) {
				collision.gameObject.tag = "connected";
				in_collision = true;			
			} 
			if (collision.gameObject.tag == "connected" && !in_collision) {
				collision.gameObject.tag = "active";
				gameObject.tag = "active";
				in_collision = true;
				gameObject.renderer.material.shader = shader; 
				Color c = gameObject.renderer.material.color;
				c.a = 1.0f;
				gameObject.renderer.material.color = c;
			}

		if (collision.gameObject.tag == "active") {
				// played sits on the shared Spawn, so the smash sound plays once per piece, not
				// once per block.
				if (spawn.played == false) {
					if (PlayerPrefs.GetInt("muted") == 0)
						Control.audioSource3.PlayOneShot(Control.audioSource3.clip, 0.2f);
					spawn.played = true;
				}
				gameObject.tag = "active";
				in_collision = true;
				gameObject.renderer.material.shader = shader; 		
				collision.gameObject.renderer.material.shader = shader; 
				Color c = gameObject.renderer.material.color;
				c.a = 1.0f;
				gameObject.renderer.material.color = c;
				collision.gameObject.renderer.material.color = c;
		}
		}
	}
	void Remove_block () {
		Destroy(gameObject);
		if (PlayerPrefs.GetInt("muted") == 0)
			Control.audioSource.PlayOneShot(Control.audioSource.clip, 0.2f);
		// Destroy takes effect at the end of the frame, so the position and material can still be
		// read here for the 10 to 19 particles.
		for (int i = 0; i < Random.Range(10,20); i++) {
		particle = (GameObject)Instantiate(Resources.Load("Particle"), gameObject.transform.position, Quaternion.identity);
		particle.renderer.material = transform.renderer.material;
		}
	}
	void OnCollisionStay(Collision collision) {
		own_texture = renderer.material.GetTexture("_MainTex");
		other_texture = collision.gameObject.renderer.material.GetTexture("_MainTex");
		// OnCollisionStay fires every physics step, so in_active makes the score, timer and
		// lighting happen only once.
		if (own_texture == other_texture && collision.gameObject.tag == "active" && !in_active) {
			gameObject.tag = "active";
			Invoke ("Remove_block", 3.0f);
			Control.Add_score();
			in_active = true;
			gameObject.renderer.material.shader = shader; 
			Color c = gameObject.renderer.material.color;
			c.a = 1.0f;
			gameObject.renderer.material.color = c;
		}
	}
	void OnCollisionExit(Collision collision) {
		own_texture = renderer.material.GetTexture("_MainTex");
		other_texture = collision.gameObject.renderer.material.GetTexture("_MainTex");
		if (own_texture == other_texture) {
			// in_collision limits the reset to idle to a block that this block marked in
			// OnCollisionEnter.
			if (gameObject.tag == "active" || collision.gameObject.tag == "connected") {
				if (in_collision) {
					collision.gameObject.tag = "idle";
					in_collision = false;
				}
			}
		}
	}
}
