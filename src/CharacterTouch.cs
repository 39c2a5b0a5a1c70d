/*
 * Drag control for a slime from touches in the lower-left screen zone. The first touch there fixes
 * an offset between finger and slime, and from then on that finger steers the slime toward the
 * finger's x minus the offset. moveCharacter ramps speed toward that target, and the result is
 * clamped to limits plus offsetX. Lifting every finger clears the reference.
 */
using UnityEngine;

public class CharacterTouch : MonoBehaviour {
	public float[] limits;
	public float offsetX=-1f;
	public float moveSpeed = 10f;

	private float actualXSpeed;
	private Rigidbody2D rigidBody;
	public float maxSpeed =30;
	public float offsetFinger;
	private GameObject reference;
	bool isReferenceStabilished;
	private float newOffset;
	public static bool toggleControlConfiguration=false;
	private float center;
	private int touchID;
	private bool isPhone;
	// Use this for initialization
	void Start () {
		rigidBody = this.gameObject.GetComponent<Rigidbody2D> ();
		if (reference == null) {
			reference = new GameObject ();
		}
	}


		
	void FixedUpdate () {
		// Static one-shot switch: the first instance to see it hands control to GUIjoystick and
		// disables itself.
		if (toggleControlConfiguration) {

			toggleControlConfiguration = false;
			GetComponent<GUIjoystick> ().enabled = true;
			this.gameObject.GetComponent<CharacterTouch> ().enabled = false;
		}
		// X velocity is zeroed every step, so without an active drag the slime stops; y is kept
		// for gravity and jumps.
		rigidBody.velocity = new Vector2(0f,rigidBody.velocity.y);


		// Set true every step, so only the touch branch below runs.
		isPhone = true;


		if (isPhone) {
			if (Input.touchCount > 0) {
				if (Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).x <= -0.5f) {
					// Touch 0 must lie in the zone (x ≤ -0.5, y ≤ -1.8). The loop keeps the last
					// in-zone touch as the steering finger.
					if (Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).y <= -1.8f)

						if (!isReferenceStabilished) {


							foreach (Touch touch in Input.touches) {
								if (Camera.main.ScreenToWorldPoint (touch.position).x <= -0.5f) {
									if (Camera.main.ScreenToWorldPoint (touch.position).y <= -1.8f)
										touchID = touch.fingerId;
								}
							}
							center = this.transform.position.x;
							isReferenceStabilished = true;
							// Example: finger at -3, offsetFinger 0.5 and slime at -4 give a
							// reference of -2.5 and newOffset 1.5. The first target is -3 - 1.5 +
							// 0.5 = -4, so the slime then follows the finger's movement, not its
							// absolute position.
							reference.transform.position = new Vector2 (Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position).x + offsetFinger, this.transform.position.y);
							newOffset = reference.transform.position.x - center;
						}
				}
			}


		
			// Only when every finger is up is the reference dropped and a new one allowed.
			if (Input.touchCount == 0) {

				isReferenceStabilished = false;
				newOffset = 0f;
				touchID = 0;
			}

			if (Input.touchCount > 0 && isReferenceStabilished) {
				foreach (Touch touch in Input.touches) {
					if (touchID == touch.fingerId) {
						// The target lies 20% of the way from the slime toward the finger point;
						// only its x is used.
						moveCharacter (Vector2.Lerp (this.transform.position, 
							new Vector3 (Camera.main.ScreenToWorldPoint (touch.position).x - newOffset+offsetFinger, 
								this.transform.position.y,
								this.transform.position.z), 0.2f));
					}
				}

			}
		}	



		if (!isPhone) {
			if (Input.GetMouseButton (0)) {
				if (Camera.main.ScreenToWorldPoint (Input.mousePosition).x <= -0.5f) {
					if (Camera.main.ScreenToWorldPoint (Input.mousePosition).y <= -1.8f) {
						center = this.transform.position.x;
						if (!isReferenceStabilished) {
							isReferenceStabilished = true;
							reference.transform.position = new Vector2 (Camera.main.ScreenToWorldPoint (Input.mousePosition).x + offsetFinger, this.transform.position.y);
						
							newOffset = reference.transform.position.x - center;
						}
					}
				}
			}
			if (!Input.GetMouseButton (0)&&Input.touchCount==0) {
				isReferenceStabilished = false;
				newOffset = 0f;
				touchID = 0;
			}

			if (Input.GetMouseButton (0) && isReferenceStabilished) {
				moveCharacter (Vector2.Lerp (this.transform.position, new Vector2 (Camera.main.ScreenToWorldPoint (Input.mousePosition).x - newOffset+offsetFinger, this.transform.position.y), 0.2f));
			}
		}


		// Clamp to limits shifted by offsetX, applied after the velocity has been set.
		if (this.transform.position.x <= limits [0] + offsetX) {
			this.transform.position = new Vector2 (limits [0] + offsetX, this.transform.position.y);
		}

		if (this.transform.position.x >= limits [1] + offsetX) {
			this.transform.position = new Vector2 (limits [1] + offsetX, this.transform.position.y);
		}
	}

	/// <summary>
	/// When the x values are equal nothing is applied, and the x velocity stays zero from the start
	/// of the step.
	/// </summary>
	public void moveCharacter(Vector3 newPosition){
		if (newPosition.x > this.transform.position.x) {
			turnRight (newPosition);

		} else if (newPosition.x < this.transform.position.x) {
			turnLeft (newPosition);
		}
	}

	void turnLeft (Vector3 newPosition)
	{
		// Speed persists between calls and moves by moveSpeed per call, capped at maxSpeed. If one
		// frame at that speed would pass the target, it becomes distance/(deltaTime/4). Example:
		// -0.1 over 0.02 s gives -20.
		actualXSpeed -= moveSpeed;
		if (actualXSpeed < -maxSpeed) {
			actualXSpeed = -maxSpeed;
		}
		if (actualXSpeed * Time.deltaTime + this.transform.position.x < newPosition.x) {
			actualXSpeed = (newPosition.x - this.transform.position.x) / (Time.deltaTime / 4f);
		} 
			rigidBody.velocity = new Vector2 (actualXSpeed , rigidBody.velocity.y);
	}


	void turnRight (Vector3 newPosition)
	{
		// Mirror of turnLeft for rightward moves.
		actualXSpeed += moveSpeed;
		if (actualXSpeed > maxSpeed) {
			actualXSpeed = maxSpeed;
		}
		if (actualXSpeed * Time.deltaTime + this.transform.position.x > newPosition.x) {
			actualXSpeed = (newPosition.x - this.transform.position.x) / (Time.deltaTime / 4f);
		} 
			rigidBody.velocity = new Vector2 (actualXSpeed , rigidBody.velocity.y);
	}



}
