/*
 * Drives the in-match HUD, the tutorial and the end-of-point flow from static flags that other
 * scripts set. Each frame it steps the tutorial, starts the game once startGameNow has been
 * requested and the timeScale sum has reached 3, and handles isLost or isWon. It shows a message,
 * then either asks Rules to reload for the next point through sartNewGame or, once a side reaches
 * Rules.maxPoints, opens the end window that raises the level or settles the coin bet. Points and
 * coins are statics that persist across reloads; the button handlers reset them and load scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Score : MonoBehaviour {
	
	public static string leftName = null;
	public static string rightName;
	/// <summary>
	/// Both survive scene reloads. refreshPonts uses them as counts of score markers, and the
	/// button handlers and resetAll zero them.
	/// </summary>
	public static int myPoints;
	public static int theirPoints;

	public static int myCoins;
	/// <summary>
	/// Net coins won or lost through multiplayer bets during this session, updated by the end
	/// windows.
	/// </summary>
	public static int sessionCoins;
	
	/// <summary>
	/// One-shot signals that Update consumes and clears in the same frame.
	/// </summary>
	public static bool isLost;
	public static bool isWon;
	public static bool enemyDisconnected;

	public static int enemyId;

	/// <summary>
	/// Set when the tutorial coin is collected; it is read only once tutorialTimer has reached
	/// tutorialCounter.
	/// </summary>
	public static bool gotTutorialCoin;

	public Text myPointsLabel;
	public Text theirPointsLabel;
	public Text levelValue;
	public Text winnerText;
	public Text loserText;
	public Text victoryText;
	public Text failureText;
	public Text myValue;
	public Text theirValue;
	public Text coinValue;
	/// <summary>
	/// Copied from Rules.waitTime at Start; it is the delay before a restart request or an end
	/// window.
	/// </summary>
	private float waitTime;
	public GameObject PauseContainer;
	public GameObject PauseGame;
	public GameObject PauseWinner;
	public GameObject PauseLoser;
	public GameObject PauseWinnerMultiplayer;
	public GameObject PauseLoserMultiplayer;

	/// <summary>
	/// Rebuilt every frame as "my - their" for display after the match.
	/// </summary>
	public static string totalScore;

	public GameObject[] scoreLeft;
	public GameObject[] scoreRight;

	public GameObject counter;
	public GameObject startButton;

	public GameObject waitingWindow;

	/// <summary>
	/// Static so that startGameNow can be called without an instance; Start clears it for each
	/// scene.
	/// </summary>
	private static bool hasToStartGameNow;

	public GameObject pointsContainer;

	/// <summary>
	/// Sums Time.timeScale once per frame rather than seconds: at timeScale 1 it reaches 3 after
	/// three frames, and at timeScale 0 it never advances.
	/// </summary>
	private float starterCounter;

	/// <summary>
	/// One message is picked at random for each lost point.
	/// </summary>
	public string[] losingMessages = { "Keep on Truckin' Slimy!", "Don't give up!", "LA LA LA! Sing a happy song!", "You are still loved, even in defeat!", "No no no no no!", "Nice attempt, but not nice enough", "Unicorns and rainbows for all!", "You are still a winner in my book", "Kittens are cute", "You'll do better next time!", "Keep a happy thought in your head!", "I'll try not to insult you, but...", "Your opponent is a nice Slime, but he still beat you!", "These comments are surely nonsensical!", "That was a good try", "You're silly!", "Don't quit your day job!", "You suck!", "Don't give up!", "Sugary comments don't offend anyone!", "Your opponent scored on you.", "Just keep training!", "Gumdrops and candy canes!", "Some people get offended too easily", "Please tell me that wasn't your best try", "The remnants of your dignity are gone.", "You taste the liver of defeat!", "You are a flop.", "Don't be so pathetic!", "You are bad.", "A squished Slime could do better than that!", "You need to try harder!", "Your opponent giggles at your misery!", "Your opponent dies laughing!", "If that's how you play, why bother?", "Why am I mean? Because of plays like that!", "\"HA HA HA\" laughs your opponent!", "I don't have anything nice to say", "You stink!", "Failure is your middle name apparently", "Maybe winning is just not for you...", "I'll pretend I haven't seen this one", "Careful!" };
	public string[] winningMessages = { "Victory is yours, slime dude!", "Slap me silly! You rule!", "Your opponent envies you!", "No need to fear, you are here!", "This is unfair... you're too good!", "You are a Slime on a mission!", "You squashed him good!", "Never underestimate a Slime!", "Perfect playing, buddy!", "You rocked his proverbial socks off!", "All the slimes adore you!", "Nice one champ!", "This play will be remembered forever!", "Keep up the good work!", "If only I were as cool as you...", "Awesome is you!", "You are tearing it up!", "Keep it up and you'll be king!", "Other slimes cower at your Presence!", "You rock!", "You are unequaled, except by your equal!", "Totally rad playing!", "You will be king!", "You are awesome!", "Outstanding!", "Right on!", "Perfection!", "Arise a champion!", "You're a true Slime Warrior!" };

	public GameObject moveTutorialContainer;
	public GameObject jumpTutorialContainer;
	public Text tutorialText;

	public GameObject applause;

	private float tutorialTimer;
	/// <summary>
	/// Each tutorial step fires once tutorialTimer reaches 6. Steps set the timer back to 0 or 2,
	/// so the next wait is 6 s or 4 s.
	/// </summary>
	private float tutorialCounter = 6;

	public GameObject tutorialCoinSpawner;

	// Use this for initialization
	void Start () {
		// The start button stays hidden until the tutorial finishes in Update.
		if (Rules.doTutorial && !Rules.isMultiplayer) {
			startButton.SetActive(false);
			tutorialText.gameObject.SetActive(true);
			tutorialText.text = "To move the slime, move your left thumb on the slider";
			moveTutorialContainer.SetActive(true);
		}
		hasToStartGameNow = false;
		starterCounter = 0;
		waitTime = Rules.waitTime;
		levelValue.text = Rules.difficulty.ToString();
		myCoins = PlayerPrefs.GetInt("Coins");
		coinValue.text = myCoins.ToString();
		// Endless mode has no score limit, so the marker row is hidden and numeric labels are
		// shown instead.
		if (Rules.endlessMode) {
			pointsContainer.SetActive(false);

			myPointsLabel.gameObject.SetActive(true);
			theirPointsLabel.gameObject.SetActive(true);
			myValue.gameObject.SetActive(true);
			theirValue.gameObject.SetActive(true);
		}
		refreshPonts();
	}
	
	// Update is called once per frame
	void Update () {
			if (Rules.doTutorial && !Rules.isMultiplayer) {
			tutorialTimer += Time.deltaTime;
			// Steps are keyed on which containers are active: move only goes to jump only, jump
			// only goes to both, and both goes to neither with the coin spawner on. Each state
			// matches only its own check, so at most one step runs per frame.
			if (tutorialCounter <= tutorialTimer) {
				if (jumpTutorialContainer.GetActive() && moveTutorialContainer.GetActive ()) {
					moveTutorialContainer.SetActive (false);
					jumpTutorialContainer.SetActive (false);
					tutorialText.text = "Now try to get the coin using both movements!";
					tutorialCoinSpawner.SetActive (true);
				} if (jumpTutorialContainer.GetActive () && !moveTutorialContainer.GetActive ()) {
					moveTutorialContainer.SetActive (true);
					jumpTutorialContainer.SetActive (true);
					tutorialText.text = "Protip: you can use both movements at the same time";
					tutorialTimer = 2;
				}
				if (moveTutorialContainer.GetActive () && !jumpTutorialContainer.GetActive ()) {
					moveTutorialContainer.SetActive (false);
					jumpTutorialContainer.SetActive (true);
					tutorialText.text = "To jump, touch the jump button";
					tutorialTimer = 0;
				}
				// This must match the text set when the coin is taken, character for character, so
				// that the tutorial ends 4 s later.
				if (tutorialText.text == "Congratulations! \nWe hope you enjoy the game!") {
					tutorialText.gameObject.SetActive (false);
					startButton.SetActive (true);
					Rules.doTutorial = false;
					PlayerPrefs.SetInt ("DidTutorial", 1);
				}
				if (gotTutorialCoin) {
					gotTutorialCoin = false;
					applause.SetActive(true);
					tutorialCoinSpawner.SetActive (false);
					tutorialText.text = "Congratulations! \nWe hope you enjoy the game!";
					tutorialTimer = 2;
				}
			}
		}
		starterCounter += Time.timeScale;
		if (starterCounter >= 3 && hasToStartGameNow) {
			hasToStartGameNow = false;
			startGame ();
		}
		// In single-player the end window opens only when the opponent reaches maxPoints; in
		// multiplayer it opens when either side does. Otherwise the next point is queued. With
		// maxPoints 6, theirPoints 6 opens the lose window, and endless mode's int.MaxValue limit
		// always queues.
		if (isLost) {
			refreshPonts();
			string failureTextMessage = losingMessages[Random.Range(0, losingMessages.Length)];
			isLost = false;
			Rules.isGameEnded = true;
			if (!Rules.isMultiplayer && theirPoints >= Rules.maxPoints) {
				failureText.gameObject.SetActive(true);
				failureText.GetComponent<AudioSource>().Play();
				failureText.GetComponent<Text>().text = failureTextMessage;
				StartCoroutine(showLoseWindow());
			}
			else { 
				if (Rules.isMultiplayer) {
					if (myPoints >= Rules.maxPoints || theirPoints >= Rules.maxPoints) {
						failureText.gameObject.SetActive(true);
						failureText.GetComponent<AudioSource>().Play();
						failureText.GetComponent<Text>().text = failureTextMessage;
						StartCoroutine(showLoseWindow());
					}
					else {
						loserText.gameObject.SetActive(true);
						loserText.GetComponent<AudioSource>().Play();
						loserText.GetComponent<Text>().text = failureTextMessage;
						StartCoroutine(sartNewGame());
					}
				}
				else {
					loserText.gameObject.SetActive(true);
					loserText.GetComponent<AudioSource>().Play();
					loserText.GetComponent<Text>().text = failureTextMessage;
					StartCoroutine(sartNewGame());
				}
			}
			
		}
		// Mirrors the loss branch, with myPoints as the single-player threshold.
		if (isWon) {
			refreshPonts();
			string winTextMessage = winningMessages[Random.Range(0, winningMessages.Length)];
			isWon = false;
			Rules.isGameEnded = true;
			if (!Rules.isMultiplayer && myPoints >= Rules.maxPoints) {
				victoryText.gameObject.SetActive(true);
				victoryText.GetComponent<AudioSource>().Play();
				victoryText.GetComponent<Text>().text = winTextMessage;
				StartCoroutine(showWinWindow());
			} else {
				if (Rules.isMultiplayer) {
					if (myPoints >= Rules.maxPoints || theirPoints >= Rules.maxPoints) {
						victoryText.gameObject.SetActive(true);
						victoryText.GetComponent<AudioSource>().Play();
						victoryText.GetComponent<Text>().text = winTextMessage;
						StartCoroutine(showWinWindow());
					}
					else {
						winnerText.gameObject.SetActive(true);
						winnerText.GetComponent<AudioSource>().Play();
						winnerText.GetComponent<Text>().text = winTextMessage;
						StartCoroutine(sartNewGame());
					}
				}
				else {
					winnerText.gameObject.SetActive(true);
					winnerText.GetComponent<AudioSource>().Play();
					winnerText.GetComponent<Text>().text = winTextMessage;
					StartCoroutine(sartNewGame());
				}
			}
		}
		coinValue.text = myCoins.ToString();
		myValue.text = myPoints.ToString();
		theirValue.text = theirPoints.ToString();
		totalScore = myPoints.ToString()+" - "+theirPoints.ToString();
	}

	/// <summary>
	/// Time is frozen only in single-player.
	/// </summary>
	public void showPause(){
		if (Rules.isGameStarted) {
			PauseContainer.SetActive(true);
			PauseGame.SetActive(true);
			if (!Rules.isMultiplayer) {
				Time.timeScale = 0;
			}
		}
	}

	/// <summary>
	/// Restores Rules.timeScale mid-match and 1 otherwise, since a pause left Time.timeScale at 0.
	/// </summary>
	public void showPauseResume(){
		PauseContainer.SetActive(false);
		PauseGame.SetActive(false);
		if (Rules.isGameStarted && !Rules.isGameEnded) {
			Time.timeScale = Rules.timeScale;
		}
		else {
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Resets timeScale before loading, because a paused value of 0 would persist into the new
	/// scene.
	/// </summary>
	public void restartGame(){
		Time.timeScale = 1;
		myPoints = 0;
		theirPoints = 0;
		myValue.text = "0";
		theirValue.text = "0";
		Application.LoadLevel(Application.loadedLevelName);
	}


	/// <summary>
	/// showWinWindow has already raised the difficulty, so decrementing replays the same level; for
	/// example, winning level 3 gives 4, and this goes back to 3.
	/// </summary>
	public void restartGameAfterWinning(){
		Time.timeScale = 1;
		Rules.difficulty--;
		myPoints = 0;
		theirPoints = 0;
		myValue.text = "0";
		theirValue.text = "0";
		Application.LoadLevel(Application.loadedLevelName);
	}

	public void showShop(){
		myPoints = 0;
		theirPoints = 0;
		myValue.text = "0";
		theirValue.text = "0";
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevelName);
	}

	public void showMultiplayer(){
		myPoints = 0;
		theirPoints = 0;
		myValue.text = "0";
		theirValue.text = "0";
		Time.timeScale = 1;
		Application.LoadLevel("MultiplayerMenu");
	}

	public void endGame (){
		myPoints = 0;
		theirPoints = 0;
		myValue.text = "0";
		theirValue.text = "0";
		Time.timeScale = 1;
		if (Rules.isMultiplayer) {
			PhotonNetwork.Disconnect();
		}
		Application.LoadLevel("MainMenu");
	}

	public void nextLevel(){
		myPoints = 0;
		theirPoints = 0;
		myValue.text = "0";
		theirValue.text = "0";
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevelName);
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so the wait is stretched or paused along with timeScale.
	/// </summary>
	IEnumerator sartNewGame() {
		yield return new WaitForSeconds(waitTime);
		Debug.Log("Starting anew");
		Rules.restartGame = true;
	}

	/// <summary>
	/// Single-player always requests an ad. Multiplayer requests one every third ended match,
	/// leaves the session, clears mapChosen so the next match picks a new map, and deducts the bet
	/// from both session and saved coins.
	/// </summary>
	IEnumerator showLoseWindow() {
		yield return new WaitForSeconds(waitTime);
		PauseContainer.SetActive(true);
		if (!Rules.isMultiplayer) {
			Interintestinal.showAdNow = true;
			PauseLoser.SetActive(true);
		}
		else {
			Interintestinal.multiplayerCounter++;
			if (Interintestinal.multiplayerCounter >= 3) {
				Interintestinal.multiplayerCounter = 0;
				Interintestinal.showAdNow = true;
			}
			PhotonNetwork.Disconnect();
			Rules.mapChosen = false;
			sessionCoins -= Rules.gameBet;
			PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins") - Rules.gameBet);
			PauseLoserMultiplayer.SetActive(true);
		}
	}

	/// <summary>
	/// Single-player requests an ad every second win. It then raises the level and records the
	/// level just beaten; for example, winning level 5 gives difficulty 6 and stores MaxLevel 5
	/// when the saved value is 5 or less.
	/// </summary>
	IEnumerator showWinWindow() {
		yield return new WaitForSeconds(waitTime);
		PauseContainer.SetActive(true);
		if (!Rules.isMultiplayer) {
			Interintestinal.singleplayerWinCounter++;
			if (Interintestinal.singleplayerWinCounter >= 2) {
				Interintestinal.singleplayerWinCounter = 0;
				Interintestinal.showAdNow = true;
			}

			Debug.Log("A new level");
			Rules.difficulty++;
			if (PlayerPrefs.GetInt("MaxLevel") <= Rules.difficulty-1) {
				PlayerPrefs.SetInt("MaxLevel", Rules.difficulty-1);
			}
			PauseWinner.SetActive(true);
		}
		else {
			Interintestinal.multiplayerCounter++;
			if (Interintestinal.multiplayerCounter >= 3) {
				Interintestinal.multiplayerCounter = 0;
				Interintestinal.showAdNow = true;
			}
			PhotonNetwork.Disconnect();
			Rules.mapChosen = false;
			sessionCoins += Rules.gameBet;
			PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins") + Rules.gameBet);
			PauseWinnerMultiplayer.SetActive(true);
		}
	}

	/// <summary>
	/// Left markers fill from index 0 upward, right markers from index 5 downward; for example,
	/// theirPoints 2 lights scoreRight[5] and [4]. Both arrays need 6 entries, and endless mode
	/// skips this.
	/// </summary>
	public void refreshPonts() {
		if (!Rules.endlessMode) {
			for (int i=0; i < myPoints; i++) {
				scoreLeft [i].SetActive (true);
			}
			for (int i=theirPoints-1; i >= 0; i--) {
				scoreRight [5 - i].SetActive (true);
			}
		}
	}

	/// <summary>
	/// In multiplayer it only sets the tell flag, which Rules.Update turns into an RPC, and shows
	/// the waiting window; in single-player it shows the counter.
	/// </summary>
	public void startGame() {
		Debug.Log("I'm ready.");
		if (Rules.isMultiplayer) {
			Debug.Log("Ohh. It's multiplayer...!!");
			if (Rules.playerIsLeft) {
				Debug.Log("I should tell my opponent i'm ready. I'm left.");
				Rules.tellLeftPlayerReady = true;
			}
			else if (!Rules.playerIsLeft) {
				Debug.Log("I should tell my opponent i'm ready. I'm right.");
				Rules.tellRightPlayerReady = true;
			}
			waitingWindow.SetActive(true);
			startButton.SetActive(false);
		}
		else {
			startButton.SetActive(false);
			counter.SetActive(true);
		}
	}
	
	/// <summary>
	/// Clears the cross-scene match state, including coins, in one call.
	/// </summary>
	public static void resetAll() {
		leftName = string.Empty;
		rightName = string.Empty;
		myPoints = 0;
		theirPoints = 0;
		myCoins = 0;
		sessionCoins = 0;
		isLost = false;
		isWon = false;
		enemyDisconnected = false;
	}

	public static void startGameNow() {
			hasToStartGameNow = true;
	}

}
