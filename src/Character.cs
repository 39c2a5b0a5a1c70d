/*
 * Keyboard control for a slime. The horizontal axis sets x velocity directly and keeps y, and
 * rotation is reset every frame. Jump works only while hitFloor is set; jumping clears it, and
 * touching layer 12 sets it again.
 */
using UnityEngine;

public class Character : MonoBehaviour {
	private Rigidbody2D rigidBody;
	public float moveSpeed = 10f;
	public float jumpForce = 450000f;
	public bool hitFloor = true;
	public float friction=60;
	private Quaternion initialRotation;
	// Use this for initialization
	void Start () {
		rigidBody = this.gameObject.GetComponent<Rigidbody2D> ();
		initialRotation = this.transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetButtonDown ("Jump") && hitFloor) { 
			jump ();
		}

		if (Input.GetAxis ("Horizontal") != 0f) {

				rigidBody.velocity = new Vector2 (moveSpeed * Input.GetAxis ("Horizontal") , rigidBody.velocity.y);


		}
		this.transform.rotation = initialRotation;
	}

	void OnCollisionEnter2D(Collision2D other){
		if (other.gameObject.layer == 12) {
			hitFloor = true;
		}
	}

	public void jump(){
		if (hitFloor) {
			if (Rules.isMultiplayer) {
				// In multiplayer the other peers are told to jump before the local force is
				// applied.
				this.GetComponent<PhotonView> ().RPC("doRemoteJump", PhotonTargets.All, Rules.playerIsLeft);
			}
			hitFloor = false;
			// A single AddForce call in the default force mode acts for one step only, so
			// jumpForce has to be very large.
			rigidBody.AddForce (new Vector2 (0, jumpForce));
			this.GetComponent<AudioSource> ().Play ();

		}
	}
}
