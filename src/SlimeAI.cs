using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays a slime's half: moves toward where the ball comes down on this side, as the ball's
/// BallLineRenderer predicts it, and jumps when the ball falls within reach.
/// </summary>
public class SlimeAI : MonoBehaviour {
	public GameObject ball;
	public float maxSpeed = 7;
	public float moveSpeed = 1.45f;
	/// <summary>The x range of this slime's half.</summary>
	public float[] limits;
	/// <summary>How far behind the ball, away from the net, the slime stands to send it back over.</summary>
	public float hitOffset = 0.25f;
	public float reach = 2.5f;
	public float jumpForce = 450000f;

	private float actualXSpeed;
	private Rigidbody2D rigidBody;
	private bool hitFloor = true;

	// Use this for initialization
	void Start () {
		rigidBody = this.gameObject.GetComponent<Rigidbody2D> ();
	}

	void FixedUpdate () {
		if (ball == null || !ball.activeInHierarchy) {
			return;
		}
		float towardsNet = (limits [0] + limits [1]) > 0 ? -1f : 1f;
		float target = Mathf.Clamp (landingX () - towardsNet * hitOffset, limits [0], limits [1]);
		float distance = target - this.transform.position.x;

		actualXSpeed = Mathf.Clamp (actualXSpeed + Mathf.Sign (distance) * moveSpeed, -maxSpeed, maxSpeed);
		if (Mathf.Abs (actualXSpeed * Time.deltaTime) > Mathf.Abs (distance)) {
			actualXSpeed = distance / Time.deltaTime;
		}
		rigidBody.velocity = new Vector2 (actualXSpeed, rigidBody.velocity.y);

		Vector2 toBall = ball.transform.position - this.transform.position;
		if (ball.GetComponent<Rigidbody2D> ().velocity.y < 0 && Mathf.Abs (toBall.x) < 1f && toBall.y > 0 && toBall.y < reach) {
			jump ();
		}
	}

	/// <summary>
	/// The last predicted point on this half, or the ball's own x when none is predicted here.
	/// </summary>
	float landingX () {
		float x = ball.transform.position.x;
		List<Vector2> line = ball.GetComponent<BallLineRenderer> ().linePositions;
		if (line != null) {
			foreach (Vector2 point in line) {
				if (point.x >= limits [0] && point.x <= limits [1]) {
					x = point.x;
				}
			}
		}
		return x;
	}

	void jump () {
		// A player's slime jumps through its Character, so an online jump reaches the other game.
		Character character = GetComponent<Character> ();
		if (character != null) {
			character.jump ();
		} else if (hitFloor) {
			hitFloor = false;
			rigidBody.AddForce (new Vector2 (0, jumpForce));
		}
	}

	void OnCollisionEnter2D (Collision2D other) {
		if (other.gameObject.layer == 12) {
			hitFloor = true;
		}
	}
}
