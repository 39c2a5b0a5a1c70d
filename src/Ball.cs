/*
 * Moves the match ball for both offline play and Photon multiplayer. Start picks the serve
 * direction from static per-side landing counters and launches the ball; in multiplayer the host
 * takes ownership and broadcasts the launch through giveInitialSpeed. Each FixedUpdate tracks
 * which half the ball is in and reports changes by RPC. It returns a ball that leaves the court to
 * (0,5), caps speed, and passes ownership to the opponent once the ball reaches their half,
 * showing fakeBall while the hand-off is in flight. A floor hit (layer 12) scores through
 * tellILost and addPoint on every peer, or through sartNewGame offline.
 */
using UnityEngine;
using System.Collections;

public class Ball : Photon.MonoBehaviour {

	private Rigidbody2D rigidBody;
	/// <summary>
	/// Copied from Rules.waitTime in Start; addPoint and sartNewGame wait this many seconds.
	/// </summary>
	private float waitTime;
	public GameObject[] ballSounds;
	public float auxX;
	private float time;
	private bool gotOutOfSafeZone;
	/// <summary>
	/// Launch velocity, set in Start on the serving peer and replaced on the other peer by
	/// giveInitialSpeed.
	/// </summary>
	private Vector2 Vo;
	public static GameObject ballInstance;
	private bool askedToChangeSides;
	public bool ballIsLeft;
	public bool remoteBallIsLeft;
	public bool dispute;
	public bool disputeChecker;
	public float disputeTimer;
	public bool transferedDueToDispute;
	/// <summary>
	/// tellLeft and tellRight make the side report fire once per crossing instead of on every
	/// physics step; clearing both forces a fresh report.
	/// </summary>
	private bool tellLeft;
	private bool tellRight;
	/// <summary>
	/// Set right after this peer hands the ball off. It suppresses dispute detection and blocks a
	/// second hand-off until the ball is back on this player's half or touches layer 11.
	/// </summary>
	private bool justReceived;
	/// <summary>
	/// Static, so the tallies survive from one round to the next. Start compares each Now with its
	/// Before to see which half the ball last landed in.
	/// </summary>
	static int rightBefore;
	static int rightNow;
	static int leftBefore;
	static int leftNow;
	public GameObject fakeBall;
	public GameObject realBall;
	public static bool isOwned=false;

	private Vector3 realPosition = Vector3.zero;
	private Vector2 realSpeed = Vector2.zero;
	private Quaternion realRotation = Quaternion.identity;

	public float initXTop=5f;
	public float initXBottom=3f;
	public float initY=20f;
	public float maxTimeForce = 0.3f;

	public float endHeight = -2.8f;
	public float secureEstimationForTransfer = 0.4f;
	public float maxSpeed=200;

	/// <summary>
	/// Running log of dispute actions, shown by OnGUI in debug multiplayer.
	/// </summary>
	string status = "no";


	void OnGUI () {

		if (Rules.debugModeOn && Rules.isMultiplayer) {
			string msg = " - Ping: " + PhotonNetwork.GetPing();
			GUILayout.Label("Status: "+PhotonNetwork.connectionStateDetailed.ToString()+msg + ". Disputing ball: "+status);
		}

	}

	public bool firstFrameMine = true;

	// Use this for initialization
	void Start () {
		// Makes the first owned FixedUpdate restore the real ball's visuals.
		firstFrameMine = true;
		LookingEye.objectiveStatic = this.gameObject;
		if (Rules.isMultiplayer) {

			askedToChangeSides = false;
			// The fake ball is active but fully transparent until a hand-off makes it visible.
			fakeBall.SetActive (true);
			Color again2 = fakeBall.GetComponent<SpriteRenderer> ().color;
			again2.a = 0.0f;
			fakeBall.GetComponent<SpriteRenderer> ().color = again2;
		}
		if (Rules.isMultiplayer && Rules.multiplayerBot) {

			// With a multiplayer bot, the slime on the side named by Rules.playerIsLeft loses its
			// input scripts, and SlimeAI drives it against this ball.
			if (!Rules.playerIsLeft) {
				GameObject.Find ("slime_right(Clone)").GetComponent<SlimeAI> ().enabled = true;
				GameObject.Find ("slime_right(Clone)").GetComponent<Character> ().enabled = false;
				GameObject.Find ("slime_right(Clone)").GetComponent<CharacterTouch> ().enabled = false;
				GameObject.Find ("slime_right(Clone)").GetComponent<SlimeAI> ().ball = this.gameObject;
			} else {
				GameObject.Find ("slime_left(Clone)").GetComponent<SlimeAI> ().enabled = true;
				GameObject.Find ("slime_left(Clone)").GetComponent<Character> ().enabled = false;
				GameObject.Find ("slime_left(Clone)").GetComponent<CharacterTouch> ().enabled = false;
				GameObject.Find ("slime_left(Clone)").GetComponent<SlimeAI> ().ball = this.gameObject;
			}
		}
		gotOutOfSafeZone = false;
		rigidBody = this.gameObject.GetComponent<Rigidbody2D> ();
		waitTime = Rules.waitTime;
		int side = 1;
		// Round 0 serves to a random side and zeroes the counters. Later rounds keep side 1 unless
		// the right counter moved. Example: the ball landed on the right half, so rightNow went
		// up, side = -1 and the serve heads left.
		if (Rules.roundNumber == 0) {
			side = RandomSign ();
			rightNow = 0;
			rightBefore = 0;
			leftNow = 0;
			leftBefore = 0;
		} else {
			if (rightNow > rightBefore) {
				side = -1;
			}
			if (leftNow > leftBefore) {
				side = 1;
			}
		}

		// With side 1 this gives an x between 3 and 5 and a y of 20; side -1 mirrors x.
		Vo = new Vector2 (Random.Range (side * initXBottom, side * initXTop), initY);
		// Only the host launches in multiplayer. The guest stays still until the giveInitialSpeed
		// RPC arrives.
		if (Rules.isMultiplayer && Rules.isHost) {
			rigidBody.velocity = Vo;
			Debug.Log ("Taking ball, i'm host");
			this.GetComponent<PhotonView> ().RequestOwnership ();
			this.GetComponent<PhotonView> ().RPC ("giveInitialSpeed", PhotonTargets.All, Vo, Rules.playerIsLeft);



		} else if (!Rules.isMultiplayer) {
			rigidBody.velocity = Vo;
		}


	}

	// Update is called once per frame
	void Update () {

	}


	void FixedUpdate () {
		// At exactly x = 0 neither branch runs, so the previous side stays in effect.
		if (this.transform.position.x > 0f) {
			if (!tellRight) {
				ballIsLeft = false;
				// The target is All, so the sender's own remoteBallIsLeft is written as well as
				// the other peer's.
				this.GetComponent<PhotonView> ().RPC ("tellWhereTheBallIs", PhotonTargets.All, false);

				tellRight = true;
				tellLeft = false;
			}
		}

		else if (this.transform.position.x < 0f) {
			if (!tellLeft) {
				ballIsLeft = true;
				this.GetComponent<PhotonView> ().RPC ("tellWhereTheBallIs", PhotonTargets.All, true);

				tellRight = false;
				tellLeft = true;
			}
		}


		// Out-of-bounds guard: past ±9.13 in x, above 10 or below -3.36, the ball is stopped and
		// placed at (0,5).
		if (this.transform.position.x > 9.13f || this.transform.position.x < -9.13f || this.transform.position.y > 10 || this.transform.position.y < -3.36f) {
			rigidBody.velocity = new Vector2 (0, 0);
			this.transform.position = new Vector3 (0f, 5f, 0f);
		}

		if (Rules.isMultiplayer) {


			// A dispute is the local and reported sides disagreeing. It is ignored just after a
			// hand-off, while reports may still be in transit.
			if (ballIsLeft != remoteBallIsLeft) {
				if (!justReceived) {
					dispute = true;
				}

				else{
					dispute = false;
				}
			} else {
				dispute = false;
			}
			if (photonView.isMine) {
				// On gaining ownership, both side beliefs become this player's side. The real ball
				// is made opaque and snapped to where the fake ball was drawn, and the fake is
				// hidden.
				if (firstFrameMine) {
					Debug.Log ("First frame mine");
					ballIsLeft = Rules.playerIsLeft;
					remoteBallIsLeft = ballIsLeft;
					firstFrameMine = false;
					Debug.Log ("Changing alpaha");
					Color again = realBall.GetComponent<SpriteRenderer> ().color;


					again.a = 1f;
					realBall.GetComponent<SpriteRenderer> ().color = again;
					Debug.Log ("Alpha: " + again.a);
					this.transform.position=fakeBall.transform.position;
					Color again2 = fakeBall.GetComponent<SpriteRenderer> ().color;

				
					again2.a = 0.0f;
					fakeBall.GetComponent<SpriteRenderer> ().color = again2;
				}

				// Example: velocity (300,400) has magnitude 500, so it becomes (120,160) with
				// maxSpeed 200.
				if (rigidBody.velocity.magnitude > maxSpeed) {
					rigidBody.velocity = rigidBody.velocity.normalized * maxSpeed;
				}

				// The guest settles a dispute by resetting its side state once.
				// transferedDueToDispute stays set until callDisputeOff clears it.
				if (dispute && !Rules.isHost && !transferedDueToDispute) {
					Debug.Log ("Transfering due to dispute");
					status += "Transfering due to dispute. ";
					transferedDueToDispute = true;
					ballIsLeft = false;
					remoteBallIsLeft = false;
					tellRight = false;
					tellLeft = false;
					dispute = false;

				}

				// The host settles a dispute by taking ownership and broadcasting its position and
				// velocity, then resetting its side flags.
				if (dispute && Rules.isHost) {
					Debug.Log ("Getting ball due to dispute");
					status += "Getting ball due to dispute. ";
					photonView.RequestOwnership ();
					this.GetComponent<PhotonView> ().RPC ("ballChangedVelocity", PhotonTargets.All, 
						this.transform.position, this.transform.rotation, rigidBody.velocity, Rules.playerIsLeft);


					ballIsLeft = false;
					remoteBallIsLeft = false;
					tellRight = false;
					tellLeft = false;
					dispute = false;
				}


				// Back on this player's half, with no hand-off pending, justReceived clears so a
				// later crossing can trigger a hand-off again.
				if ((this.transform.position.x < 0f && Rules.playerIsLeft) || 
					(this.transform.position.x > 0f && !Rules.playerIsLeft)) {
					if (!askedToChangeSides) {
						justReceived = false;
					}
				}

				if ((this.transform.position.x > 0f && Rules.playerIsLeft) || 
					(this.transform.position.x < 0f && !Rules.playerIsLeft)) {



					// Hand-off: hide the real ball and show the fake at the same spot, then give
					// ownership to Rules.multiplayerEnemyId. firstFrameMine is re-armed for when
					// ownership comes back.
					if (!askedToChangeSides && !justReceived) {

						askedToChangeSides = true;
						Debug.Log ("Changing sides!");
						justReceived = true;
						firstFrameMine = true;
						Color again = realBall.GetComponent<SpriteRenderer> ().color;

				
						again.a = 0f;
						realBall.GetComponent<SpriteRenderer> ().color = again;

						Debug.Log ("Alpha: " + again.a);
						fakeBall.transform.position = this.transform.position;
						Color again2 = fakeBall.GetComponent<SpriteRenderer> ().color;

					
						again2.a = 1.0f;
						fakeBall.GetComponent<SpriteRenderer> ().color = again2;
						Debug.Log ("Transferr to : " + Rules.multiplayerEnemyId);
						photonView.TransferOwnership (Rules.multiplayerEnemyId);
					} 


				}
			} else {
				// While not the owner, the hand-off latch clears, and the ball is requested back
				// whenever it is on this player's half.
				askedToChangeSides = false;
				if (rigidBody.velocity.magnitude > maxSpeed) {
					rigidBody.velocity = rigidBody.velocity.normalized * maxSpeed;
				}

				if ((this.transform.position.x < 0f && Rules.playerIsLeft) || 
					(this.transform.position.x > 0f && !Rules.playerIsLeft)) {
					photonView.RequestOwnership ();
				}

			}
		} else {

			if (rigidBody.velocity.magnitude > maxSpeed) {
				rigidBody.velocity = rigidBody.velocity.normalized * maxSpeed;
			}
		}
		auxX = this.transform.position.x;

	}





	[PunRPC]
	public void ballChangedVelocity(Vector3 position,Quaternion rotation,Vector2 velocity, bool sameSide){
		// sameSide carries the sender's playerIsLeft, so only the opposite player applies the
		// state and the sender does not reapply its own.
		if (sameSide != Rules.playerIsLeft) {

			this.GetComponent<Rigidbody2D> ().velocity = velocity;
			this.transform.position = position;
			this.transform.rotation = rotation;
		}
	}

	[PunRPC]
	public void giveInitialSpeed(Vector2 force, bool sameSide){
		if (sameSide != Rules.playerIsLeft) {
			// A launch with x ≤ 0 heads left, so the opponent's side belief starts at left;
			// otherwise it is left as it was.
			if (force.x <= 0f) {
				remoteBallIsLeft = true;
			}
			Debug.Log ("Received initial speed");
				Vo = force;
			rigidBody.velocity=Vo;
		}
	}


	[PunRPC]
	public void tellILost(bool sameSide){
		// The argument is the sender's isRightWin, which addPoint reads as loserSide.
		StartCoroutine (addPoint (sameSide));
	}


	[PunRPC]
	public void tellWhereTheBallIs(bool isLeft){
		if (isLeft) {
			remoteBallIsLeft = true;
		} else {
			remoteBallIsLeft = false;
		}
	}

	[PunRPC]
	public void callDisputeOff(){
		transferedDueToDispute = false;
		dispute = false;
	}




	/// <summary>
	/// The integer Random.Range excludes the maximum, so it yields -10 to 9. Ten of the twenty
	/// values are negative, giving -1 half the time, and 0 gives 1.
	/// </summary>
	int RandomSign(){
		float positive = Random.Range (-10, 10);
		if (positive < 0) {
			return -1;
		} else {
			return 1;
		}
	}

	/// <summary>
	/// The owner rebroadcasts its state after every contact, with speed capped first.
	/// </summary>
	void OnCollisionEnter2D(Collision2D other){

		if (Rules.isMultiplayer) {
			if (photonView.isMine) {
				if (rigidBody.velocity.magnitude > maxSpeed) {
					rigidBody.velocity = rigidBody.velocity.normalized * maxSpeed;
				}
			this.GetComponent<PhotonView> ().RPC ("ballChangedVelocity", PhotonTargets.All, 
					this.transform.position, this.transform.rotation, rigidBody.velocity, Rules.playerIsLeft);
			}
		}


		// Only one bounce sound exists at a time. The index comes from 0 to 2, so ballSounds needs
		// at least three entries.
		if (GameObject.Find ("BallSound(Clone)") == null) {
			GameObject ballSound = (GameObject)Instantiate (ballSounds [Random.Range (0, 3)]);
			ballSound.transform.position = new Vector2 (0f, 0f);
			ballSound.SetActive (true);

			ballSound.GetComponent<AudioSource> ().Play ();
		}


		if (other.gameObject.layer == 11) {
			justReceived = false;
		}

		// Layer 12 ends the rally. Both Before values are snapshotted first, so only this
		// landing's counter differs when Start reads them. At x = 0 neither counter moves and
		// isRightWin stays true.
		if (other.gameObject.layer == 12) {
			Rules.isGameEnded = true;
			bool isRightWin = true;

			rightBefore=rightNow;
			leftBefore=leftNow;

			if (this.transform.position.x > 0f) {
				rightNow++;
				isRightWin = false;
			} else if (this.transform.position.x < 0f) {
				leftNow++;
			}


			if (!Rules.isMultiplayer) {
				StartCoroutine (sartNewGame ());
				this.transform.position = new Vector2 (this.transform.position.x, endHeight);
				rigidBody.isKinematic = true;
			} else {
				// Only the owner reports the landing, so each peer scores it once, through the
				// RPC.
				if (photonView.isMine) {

					this.GetComponent<PhotonView> ().RPC ("tellILost", PhotonTargets.All, isRightWin);
					this.transform.position = new Vector2 (this.transform.position.x, endHeight);
					rigidBody.isKinematic = true;

				}
			}


		}
	}

	/// <summary>
	/// Trace: the ball lands at x &gt; 0, so isRightWin is false, which arrives here as loserSide
	/// false and adds to myPoints. A peer whose playerIsLeft is false then sees equality and is
	/// marked lost.
	/// </summary>
	IEnumerator addPoint(bool loserSide){
		if (!loserSide) {
			Score.myPoints++;
		} else {
			Score.theirPoints++;
		}

		if (Rules.playerIsLeft == loserSide) {
			Score.isLost = true;
			Score.isWon = false;
		} else {
			Score.isLost = false;
			Score.isWon = true;
		}


		// The collider is turned off and the ball parked kinematic at endHeight; nothing runs
		// after the wait.
		this.GetComponent<CircleCollider2D> ().enabled = false;
		this.transform.position = new Vector2 (this.transform.position.x, endHeight);
		rigidBody.isKinematic = true;
		yield return new WaitForSeconds (waitTime);

	}

	IEnumerator sartNewGame(){
		
		// Offline only: landing on the right half is scored as a win, on the left as a loss, and x
		// = 0 scores nothing.
		if (this.transform.position.x > 0f) {
			Score.myPoints++;
			Score.isWon = true;
		} else if (this.transform.position.x < 0f) {
			Score.theirPoints++;
			Score.isLost = true;
		}


		this.GetComponent<CircleCollider2D> ().enabled = false;
		yield return new WaitForSeconds (waitTime);

	}


	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		
		// Values are written and read in the same order: position, rotation, velocity. The
		// received copies go into the real* fields.
		if (stream.isWriting)
		{
			stream.SendNext(this.transform.position);
			stream.SendNext(this.transform.rotation);
			stream.SendNext(rigidBody.velocity);
			
		}
		else
		{
			realPosition = (Vector3) stream.ReceiveNext();
			realRotation = (Quaternion) stream.ReceiveNext();
			realSpeed = (Vector2) stream.ReceiveNext();
			
		}
	}
}
