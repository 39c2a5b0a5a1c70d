/*
 * Predicts the ball's ballistic path each frame from its current position and velocity under
 * Physics2D gravity. It draws 20 points in the LineRenderer when that is enabled, and keeps in
 * linePositions those that fall inside the limit boxes.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallLineRenderer : MonoBehaviour {
	private Rigidbody2D rigidBody;
	public List<Vector2> linePositions;
	public float[] limitsX;
	public float[] limitsY;
	// Use this for initialization
	void Start () {
		rigidBody = this.gameObject.GetComponent<Rigidbody2D> ();
	}


	// Update is called once per frame
	void Update () {
		
		UpdateTrajectory (transform.position, rigidBody.velocity, new Vector2(0, Physics2D.gravity.y));
	}

	void OnCollisionExit2D(Collision2D other){

	}
	void UpdateTrajectory(Vector3 initialPosition, Vector2 initialVelocity, Vector2 gravity){
		int numSteps = 20;

		// Each step lasts the time needed to cover about one unit at the starting speed. Example:
		// speed 10 gives 0.1 s; a resting ball gives 0, so every point coincides.
		float timeDelta = initialVelocity.magnitude > 0f ? 1.0f/initialVelocity.magnitude : 0f;
		LineRenderer lineRenderer = GetComponent<LineRenderer>();
		if (lineRenderer.enabled) {
			lineRenderer.SetVertexCount (numSteps);
		}

		Vector2 position = initialPosition;
		Vector2 velocity = initialVelocity;
		// Rebuilt on every call, so only the latest prediction is kept.
		linePositions=new List<Vector2>();
		for(int i=0; i < numSteps; ++i){
			if (lineRenderer.enabled) {
				lineRenderer.SetPosition (i, position);
			}
			// limitsY[0] is the top and limitsY[1] the bottom; limitsX[0] is the left and
			// limitsX[1] the right.
			if (position.y <= limitsY[0] && position.y >= limitsY[1] && position.x >= limitsX[0] && position.x <= limitsX[1] ) {
				linePositions.Add (position);
			}
			// Constant-acceleration step: position gains v·t + ½g·t², then velocity gains g·t.
			position += velocity * timeDelta + 0.5f * gravity * timeDelta * timeDelta;
			velocity += gravity * timeDelta;

		}
	}

}
