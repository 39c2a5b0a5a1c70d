/*
 * Holds match settings and flags as statics so that they outlive scene reloads and can be shared
 * with Score and other scripts. Each time the scene loads, Start updates play counters in
 * PlayerPrefs and clears the ready flags. For a single-player match it then tunes the endless-mode
 * difficulty, picks the background and AI speeds from that difficulty, and enables the player's
 * input; for a multiplayer match it hides the bot and announces after half a second that this side
 * can spawn. Update turns ready requests into Photon RPCs, spawns the local networked slime once,
 * and reloads the scene when restartGame is set.
 */
using UnityEngine;
using System.Collections;

public class Rules : MonoBehaviour {

	/// <summary>
	/// In multiplayer, Start calls Score.startGameNow when this is true, so the game starts without
	/// the start button.
	/// </summary>
	public static bool multiplayerBot = false;

	public static bool debugModeOn = false;

	/// <summary>
	/// Set by Score's sartNewGame coroutine after a point ends; Update consumes it, counts the
	/// round and reloads the current scene.
	/// </summary>
	public static bool restartGame;
	public static float waitTime = 2.5f;
	public static int maxPoints = 6;
	public static bool playerIsLeft = true;
	/// <summary>
	/// Level number: it selects the background (index difficulty-1, capped at 15) and the AI
	/// speeds, and Score.showWinWindow raises it by one after a won match.
	/// </summary>
	public static int difficulty = 16;
	/// <summary>
	/// -1 means no opponent skin has been received yet; sendEnemySkin overwrites it with the peer's
	/// skin index.
	/// </summary>
	public static int enemySkin = -1;

	public static bool endlessMode = false;

	public static bool isGameStarted = false;
	public static bool isGameEnded = false;

	public static float timeScale = 1;
	public static bool isMultiplayer = false;

	public static string gameVersion = "1.0.23";

	/// <summary>
	/// Counts reloads made through restartGame; while it is 0 at Start, the per-version rate
	/// counter is incremented. resetAll sets it back to 0.
	/// </summary>
	public static int roundNumber;

	public static bool isHost;

	public static int gameBet;

	public static bool doTutorial = true;
	public SlimeAI aIScript;

	public int gameDifficulty;

	/// <summary>
	/// The two *PlayerReady flags are set on every client by the RPC handlers. The two tell* flags
	/// are requests from Score.startGame that Update sends once as an RPC and then clears.
	/// </summary>
	public static bool rightPlayerReady;
	public static bool leftPlayerReady;
	public static bool tellRightPlayerReady;
	public static bool tellLeftPlayerReady;

	public static int multiplayerEnemyId;

	public GameObject multiplayerScripts;

	public GameObject slime;
	public GameObject slimeAI;
	public GameObject slimeOponent;
	public GameObject coinSpawner;

	private GameObject muhPlayer;

	public static GameObject actualPoints;

	/// <summary>
	/// Set when the peer announces it can spawn. Together with iSpawned, it limits the spawn in
	/// Update to a single pass.
	/// </summary>
	public bool otherPlayerReadyForSpawn;
	public bool iSpawned;

	public GameObject[] backgrounds;

	public GameObject[] skinsRed;
	public GameObject[] skinsBlue;

	private int selectedSkin;

	/// <summary>
	/// Static, so the map survives round reloads; the host picks it, other clients receive it via
	/// sendLocation, and Score clears mapChosen when a match ends.
	/// </summary>
	public static bool mapChosen;
	public static int chosenMap;

	public GameObject buttonSlider;

	public static bool endlessInitialized;
	public static bool endlessPartyStarted;

	/// <summary>
	/// Index into botSkins for rounds past difficulty 16 in endless mode; it rises from 0 to at
	/// most 10.
	/// </summary>
	private static int endlessPArtyDifficulty;
	/// <summary>
	/// Score.myPoints at the previous endless round's Start; a higher value now means the player
	/// won the last round.
	/// </summary>
	private static int endlessLastPoint;
	private bool wonLastTimeEndless;

	/// <summary>
	/// Restores maxPoints outside endless mode, because endless mode sets the static to
	/// int.MaxValue and that value would otherwise persist.
	/// </summary>
	private int maxPointsAux = 6;

	public int difficultyOfEndless;

	public GameObject[] botSkins;
	public GameObject botOriginalSkin;

	// Use this for initialization
	void Start () {
		// Only the first round of a sequence counts here, and the key includes gameVersion, so
		// each version keeps its own count.
		if (roundNumber == 0) {
			PlayerPrefs.SetInt ("NumberGamesRate"+gameVersion, PlayerPrefs.GetInt ("NumberGamesRate"+gameVersion) + 1);
		} 
		PlayerPrefs.SetInt ("GamesPlayed", PlayerPrefs.GetInt ("GamesPlayed") + 1);
		Analytics.Flurry.Instance.LogEvent("Game Played");
		// Statics survive Application.LoadLevel, so per-round state has to be cleared on every
		// scene start.
		rightPlayerReady = false;
		leftPlayerReady = false;
		tellRightPlayerReady = false;
		tellLeftPlayerReady = false;
		selectedSkin = PlayerPrefs.GetInt ("SelectedSkin");
		enemySkin = -1;
		isGameStarted = false;
		isGameEnded = false;
		if (!isMultiplayer) {
			if (endlessMode) {
				
				Debug.Log(endlessPArtyDifficulty);
				Debug.Log("Entering endless mode");
				// Requests an ad every tenth endless round: a counter going from 9 to 10 resets to
				// 0 and sets showAdNow.
				Interintestinal.endlessCounter++;
				if (Interintestinal.endlessCounter >= 10) {
					Interintestinal.endlessCounter = 0;
					Interintestinal.showAdNow = true;
				}
				// myPoints is static and is not cleared by the reload, so it accumulates; for
				// example, a last value of 3 and a current value of 4 means the last round was
				// won.
				if (Score.myPoints > endlessLastPoint) {
					wonLastTimeEndless = true;
				} else {
					wonLastTimeEndless = false;
				}
				// The first endless round removes the score limit and starts at level 1. Later
				// rounds add a level after each win while the level is at most 16, so it can reach
				// 17.
				if (!endlessInitialized) {
					endlessInitialized = true;
					maxPoints = int.MaxValue;
					difficulty = 1;
				}
				else {
					if (difficulty <= 16 && wonLastTimeEndless) {
						difficulty++;
					}
				}
				// Past level 16, the first such round starts the bot-skin sequence at index 0.
				if (difficulty >= 17) {
					
					Debug.Log("Difficulty bigger than 16!!");
					if (!endlessPartyStarted) {
						endlessPartyStarted = true;
						endlessPArtyDifficulty = 0;
					}
					
					// While the index is at most 9, a win raises both the difficulty and the
					// index, and botSkins[index] is shown, so botSkins needs at least 11 entries.
					// After that, botSkins[0] is shown and only the difficulty keeps rising.
					if (endlessPArtyDifficulty <= 9) {
						if (wonLastTimeEndless) {
							difficulty++;
							endlessPArtyDifficulty++;
						}
						Debug.Log(endlessPArtyDifficulty);
						botSkins[endlessPArtyDifficulty].SetActive(true);
					}
					else {
						botSkins[0].SetActive(true);
						if (wonLastTimeEndless) {
							difficulty++;
						}
					}
					// For example, at 51 the sequence flag clears, so the next round restarts the
					// skin index at 0; at exactly 50 or below 50 it does not clear.
					if ((difficulty >= 50 && difficulty % 50 != 0)) {
						endlessPartyStarted = false;
					}
				}
				// Stores this round's values so the next Start can compare points and read the
				// level.
				difficultyOfEndless = difficulty;
				endlessLastPoint = Score.myPoints;
			}
			else {
				maxPoints = maxPointsAux;
			}
			playerIsLeft = true;
			// Offline mode lets the Photon calls used elsewhere in this scene run without a server
			// connection.
			PhotonNetwork.offlineMode = true;
			gameDifficulty = difficulty;
			// Levels 1 to 16 map to backgrounds 0 to 15; for example, level 5 shows
			// backgrounds[4]. Any higher int matches the int.MaxValue test and shows
			// backgrounds[15].
			if (gameDifficulty <= 16) {
				backgrounds[(gameDifficulty-1)].SetActive(true);
			}
			else if (gameDifficulty <= (int.MaxValue)) {
				backgrounds[15].SetActive(true);
			}
			// maxSpeed bands: levels 1–4 get 7, 5–8 get 8, 9–12 get 9, 13–16 get 12; above 16 the
			// value is left as it is on aIScript.
			if (difficulty <= 4) {
				aIScript.maxSpeed = 7;
			}
			else if(difficulty <= 8) {
				aIScript.maxSpeed = 8;
			}
			else if(difficulty <= 12) {
				aIScript.maxSpeed = 9;
			}
			else if(difficulty <= 16) {
				aIScript.maxSpeed = 12;
			}
			// Levels 1 to 7 step from 1.45 by 0.05 each, ending at 1.75. Higher levels use
			// difficulty*0.25, for example 8 gives 2.0 and 20 gives 5.0.
			if(difficulty <= 7) {
				if (difficulty == 1) {
					aIScript.moveSpeed = 1.45f;
				}
				else if (difficulty == 2) {
					aIScript.moveSpeed = 1.5f;
				}
				else if (difficulty == 3) {
					aIScript.moveSpeed = 1.55f;
				}
				else if (difficulty == 4) {
					aIScript.moveSpeed = 1.6f;
				}
				else if (difficulty == 5) {
					aIScript.moveSpeed = 1.65f;
				}
				else if (difficulty == 6) {
					aIScript.moveSpeed = 1.7f;
				}
				else if (difficulty == 7) {
					aIScript.moveSpeed = 1.75f;
				}
			}
			else {
				aIScript.moveSpeed = difficulty*0.25f;
			}
			slimeAI.SetActive(true);
			slimeOponent.SetActive(false);
			slime.SetActive (true);
			slime.GetComponent<Character>().enabled = true;
			// A missing Control key reads as 0, so the touch slider is the default; any other
			// value enables the joystick.
			if (PlayerPrefs.GetInt("Control") == 0) {
				buttonSlider.SetActive(true);
				slime.GetComponent<CharacterTouch> ().enabled = true;
			}
			else {
				buttonSlider.SetActive(false);
				slime.GetComponent<GUIjoystick> ().enabled = true;
			}
		}
		else {
			if (multiplayerBot) {
				Score.startGameNow();
			}
			slimeAI.SetActive(false);
			// Delays the spawn announcement by 0.5 s before the RPC is sent.
			StartCoroutine(tellOtherPlayerICanSpawnDelayed());
		}

}
	
	// Update is called once per frame
	void Update () {
		// Sent to All, so the sender runs the handler too; the right player also sends chosenMap
		// so that receivers show the same background.
		if (tellRightPlayerReady) {
			Debug.Log ("Telling i'm ready");
			GetComponent<PhotonView> ().RPC ("rightPlayerIsReady", PhotonTargets.All, chosenMap);
			tellRightPlayerReady = false;
		}
		if (tellLeftPlayerReady) {
			Debug.Log ("Telling i'm ready");
			GetComponent<PhotonView> ().RPC ("leftPlayerIsReady", PhotonTargets.All);
			tellLeftPlayerReady = false;
		}
		// Runs once, after the peer's spawn message. The host picks a map with an integer
		// Random.Range from 0 to 14 and broadcasts it. A client without a map yet shows no
		// background here until sendLocation arrives.
		if (!iSpawned && otherPlayerReadyForSpawn) {
			if (isHost && !mapChosen) {
				chosenMap = Random.Range(0, 15);
				backgrounds[chosenMap].SetActive(true);
				GetComponent<PhotonView> ().RPC ("sendLocation", PhotonTargets.All, chosenMap);
				mapChosen = true;
			}
			else if (mapChosen) {
				backgrounds[chosenMap].SetActive(true);
			}
			//Instatiate players
			if (!playerIsLeft) {
				slime.SetActive(false);
				muhPlayer = PhotonNetwork.Instantiate("slime_right", slimeOponent.transform.position, slimeOponent.transform.rotation, 0);
			}
			else {
				slimeOponent.SetActive(false);
				muhPlayer = PhotonNetwork.Instantiate("slime_left", slime.transform.position, slime.transform.rotation, 0);
			}
			muhPlayer.GetComponent<Character> ().enabled = true;
			if (PlayerPrefs.GetInt("Control") == 0) {
				buttonSlider.SetActive(true);
				muhPlayer.GetComponent<CharacterTouch> ().enabled = true;
			}
			else {
				buttonSlider.SetActive(false);
				muhPlayer.GetComponent<GUIjoystick> ().enabled = true; 
			}
			// Broadcasts this side and skin; each receiver keeps the value only when the side
			// differs from its own.
			GetComponent<PhotonView> ().RPC ("sendEnemySkin", PhotonTargets.All, playerIsLeft, selectedSkin);
			iSpawned = true;
		}
		// Taken together, the three branches cover every case in which restartGame is set. Each
		// branch clears the flag, counts the round, clears the NetworkScores ready flags and
		// reloads the scene.
		if(restartGame && difficulty != 16) {
			restartGame = false;
			roundNumber++;
			NetworkScores.leftPlayerReady = false;
			NetworkScores.rightPlayerReady = false;
			Application.LoadLevel(Application.loadedLevelName);
		}
		else if(restartGame && (difficulty == 16) && !endlessMode) {
			restartGame = false;
			roundNumber++;
			NetworkScores.leftPlayerReady = false;
			NetworkScores.rightPlayerReady = false;
			Application.LoadLevel(Application.loadedLevelName);
		}
		else if(endlessMode && restartGame) {
			restartGame = false;
			roundNumber++;
			NetworkScores.leftPlayerReady = false;
			NetworkScores.rightPlayerReady = false;
			Application.LoadLevel(Application.loadedLevelName);
		}
		if (isGameStarted) {
			coinSpawner.SetActive(true);
		}

	}
	
	/// <summary>
	/// Writes this object's position when sending and applies the received one otherwise; the cast
	/// expects the peer to have sent a Vector3.
	/// </summary>
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
			stream.SendNext(transform.position);
		}
		else {
			transform.position = (Vector3)stream.ReceiveNext();
		}
	}
	
	/// <summary>
	/// Reacts only before the match ends: it flags the disconnect for Score, leaves the Photon
	/// session and returns to MultiplayerMenu.
	/// </summary>
	public void OnPhotonPlayerDisconnected(PhotonPlayer player) {
		Debug.Log("Player Disconnected " + player.name);
		if (!isGameEnded) {
			Debug.Log("Enemy left.");
			Score.enemyDisconnected = true;
			PhotonNetwork.Disconnect();
			Application.LoadLevel("MultiplayerMenu");
		}
	}

	IEnumerator tellOtherPlayerICanSpawnDelayed() {
		yield return new WaitForSeconds(0.5f);
		GetComponent<PhotonView> ().RPC ("tellOtherPlayerICanSpawn", PhotonTargets.All, playerIsLeft);
	}
	[PunRPC]
	public void tellOtherPlayerICanSpawn(bool otherSide) {
		Debug.Log ("Ready for spawning");
		if (otherSide != playerIsLeft) {
			otherPlayerReadyForSpawn = true;
		}
	}
	[PunRPC]
	public void sendLocation(int id) {
		if (!isHost && isValidBackground(id)) {
			mapChosen = true;
			chosenMap = id;
			backgrounds[id].SetActive(true);
		}
	}
	[PunRPC]
	public void sendEnemySkin(bool sameSide, int id) {
		if (sameSide != playerIsLeft) {
			enemySkin = id;
		}
	}
	[PunRPC]
	public void rightPlayerIsReady(int chosenOne) {
		Debug.Log ("Right player ready!!");
		rightPlayerReady = true;
		if (isValidBackground(chosenOne)) {
			chosenMap = chosenOne;
			backgrounds[chosenOne].SetActive(true);
		}
	}

	/// <summary>
	/// Guards the map indices that arrive through RPCs before they are used to index backgrounds.
	/// </summary>
	private bool isValidBackground(int index) {
		return backgrounds != null && index >= 0 && index < backgrounds.Length;
	}
	[PunRPC]
	public void leftPlayerIsReady() {
		leftPlayerReady = true;
		Debug.Log ("Left player ready!!");
	}

	/// <summary>
	/// Clears the endless progression and the round count; difficulty and maxPoints are left
	/// unchanged here.
	/// </summary>
	public static void resetAll() {
		endlessMode = false;
		endlessInitialized = false;
		endlessPartyStarted = false;
		roundNumber = 0;
	}
}
