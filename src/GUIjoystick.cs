using UnityEngine;

/// <summary>
/// The joystick control, twin of CharacterTouch: the slime's speed follows how far the finger moved
/// from where it first touched the lower-left area.
/// </summary>
public class GUIjoystick : MonoBehaviour {
	public static bool toggleControlConfiguration=false;
	public float maxSpeed = 10f;
	/// <summary>Speed per world unit the finger moved.</summary>
	public float sensitivity = 10f;

	private Rigidbody2D rigidBody;
	private bool isTouching;
	private float startX;

	// Use this for initialization
	void Start () {
		rigidBody = this.gameObject.GetComponent<Rigidbody2D> ();
	}

	void FixedUpdate () {
		if (toggleControlConfiguration) {
			toggleControlConfiguration = false;
			GetComponent<CharacterTouch> ().enabled = true;
			this.enabled = false;
		}

		if (Input.touchCount == 0) {
			isTouching = false;
			rigidBody.velocity = new Vector2 (0f, rigidBody.velocity.y);
			return;
		}

		Vector3 finger = Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position);
		if (!isTouching && finger.x <= -0.5f && finger.y <= -1.8f) {
			isTouching = true;
			startX = finger.x;
		}
		if (isTouching) {
			rigidBody.velocity = new Vector2 (Mathf.Clamp ((finger.x - startX) * sensitivity, -maxSpeed, maxSpeed), rigidBody.velocity.y);
		}
	}
}
