/*
 * Runs random Photon matchmaking for two players. Connect reads the bet, connects, and each room
 * list update tries a random room; when that fails the player becomes host and creates a
 * two-player room. A joining client broadcasts its name and ID through sendInfo, the host answers
 * with its own, and the client then fires startGame so both show the countdown. The host retries
 * by reconnecting if nobody joins within 5 to 11 seconds, and a peer leaving before the game ends
 * reloads this scene, which then shows a disconnect window.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MultiplayerMenuScript : MonoBehaviour {

	public GameObject nameContainer;
	public GameObject hostOrClientContainer;
	public GameObject listContainer;
	public GameObject lobbyContainer;
	public Text playerNameName;
    public InputField playerNameInput;
	public Text playerLobbyName;
	public GameObject listPlayerButton;
	public GameObject gridLayouy;
    public Text playerBet;
	public GameObject loaders;
	public GameObject enemyLeaders;
	public GameObject counterNumbers;
	/// <summary>
	/// Set by sendInfo to the name received from the other player.
	/// </summary>
	public static string enemyName;
    public GameObject promptWindow;

	/// <summary>
	/// Set by setName and sent to the other player in sendInfo.
	/// </summary>
	public static string playerName = null;

	private bool isHost;
	private bool isConnected;
	private bool sentName;

	public static bool enemyJoined;
    public GameObject enemyDisconnectedWindow;

    /// <summary>
    /// Set on the host once a client's info arrives; the retry coroutine only reconnects while it
    /// is false.
    /// </summary>
    private bool playerConnectedToHost;
    /// <summary>
    /// True after the player backs out to the name screen and false after joining a room; it stops
    /// the retry coroutine from reconnecting someone who left.
    /// </summary>
    private bool playerLeftLobbu;

	// Use this for initialization
	void Start () {
        playerConnectedToHost = false;

        // OnPhotonPlayerDisconnected sets this flag before reloading the scene; clearing it here
        // shows the window once.
        if (Score.enemyDisconnected) {
            Score.enemyDisconnected = false;
            enemyDisconnectedWindow.SetActive(true);
        }

        // GetString returns an empty string when no name has been saved yet.
        playerNameInput.text = PlayerPrefs.GetString("playerName");

        Time.timeScale = 1f;
        Rules.roundNumber = 0;
        Score.sessionCoins = 0;
        Score.resetAll();
	}
	
	// Update is called once per frame
	void Update () {
		// Return saves the name the same way the name button does.
		if(Input.GetKeyDown(KeyCode.Return)){
			setName();
		}
        if (Input.GetKeyDown(KeyCode.Escape)) {
            promptWindow.SetActive(true);
        }
	}

    public void showNameContainer() {
        nameContainer.SetActive(true);
        hostOrClientContainer.SetActive(false);
        listContainer.SetActive(false);
        lobbyContainer.SetActive(false);

        // Disconnects when going back to the name screen and marks the lobby as left so a pending
        // host timer does not reconnect.
        PhotonNetwork.Disconnect();
        playerLeftLobbu = true;
    }
    
	public void showHostOrClientContainer() {
		nameContainer.SetActive(false);
		hostOrClientContainer.SetActive(true);
		listContainer.SetActive(false);
		lobbyContainer.SetActive(false);
	}

	public void showListContainer() {
		nameContainer.SetActive(false);
		hostOrClientContainer.SetActive(false);
		listContainer.SetActive(true);
		lobbyContainer.SetActive(false);
	}

	public void showLobbyContainer() {
		nameContainer.SetActive(false);
		hostOrClientContainer.SetActive(false);
		listContainer.SetActive(false);
		lobbyContainer.SetActive(true);
	}

	public void setName() {
		// Reads the name from the Text label, not the input field; empty text leaves the previous
		// saved name and playerName unchanged.
		if(playerNameName.text!=null && playerNameName.text!=string.Empty){
            PlayerPrefs.SetString("playerName", playerNameName.text);
			playerName = playerNameName.text;
			playerLobbyName.text = playerName;
		}
	}

	public void cancelFindContainer() {
		showHostOrClientContainer();
	}

	public void cancelHostContainer() {
		showHostOrClientContainer();	
	}

    public void gotoMainMenu() {
        Application.LoadLevel("MainMenu");
    }

	public void Connect(){
		setName();
		showLobbyContainer();
        // int.Parse throws on empty or non-numeric bet text, so Connect stops before connecting.
        Rules.gameBet = int.Parse(playerBet.text);
        PhotonNetwork.ConnectUsingSettings(Rules.gameVersion);
	}

    void OnFailedToConnectToPhoton(object parameters) {
        Debug.Log("Failed to connect to server. Check network: " + parameters);
	}

	void OnGUI(){
		string ping = string.Empty;

		// isConnected turns true in OnReceivedRoomListUpdate, so ping appears only after the first
		// room list arrives.
		if(isConnected){
			ping = " - Ping: " + PhotonNetwork.GetPing();
		}

        if (Rules.debugModeOn)
		    GUILayout.Label("Status: " + PhotonNetwork.connectionStateDetailed.ToString()+ping);
	}

    void OnJoinedLobby() {
        Debug.Log("Joinde lobby...");
    }

    /// <summary>
    /// Every room list update tries a random room and assumes the client role; a failed join
    /// switches to host below.
    /// </summary>
    void OnReceivedRoomListUpdate() {
        PhotonNetwork.JoinRandomRoom();
        isHost = false;
        isConnected = true;
    }

    void OnPhotonRandomJoinFailed() {
        isHost = true;
        hostGameNow();
    }

	void OnJoinedRoom(){
        Debug.Log("Joined room");
        playerLeftLobbu = false;
		if(!isHost){
			showLobbyContainer();
			playerLobbyName.text = playerName;
            Rules.isMultiplayer = true;
            Rules.playerIsLeft = true;
            Score.leftName = playerName;
            Rules.isHost = false;
            // PhotonTargets.All also delivers the call back to the sender, and sendInfo ignores it
            // because the role flag matches.
            GetComponent<PhotonView>().RPC("sendInfo", PhotonTargets.All, playerName, PhotonNetwork.player.ID, isHost);
			sentName =true;
		}
		else{
            Rules.isMultiplayer = true;
            Rules.playerIsLeft = false;
            Score.rightName = playerName;
            Rules.isHost = true;
            // The host waits for a client; if none arrives the coroutine reconnects and
            // matchmaking starts again.
            StartCoroutine(lookForAnotherPlayerAfterAWhile());
		}
	}

	void hostGameNow(){
        Debug.Log("Creating room");
		// A null name lets the server assign one; the room is visible, open and limited to two
		// players.
		PhotonNetwork.CreateRoom(null, true, true, 2);
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){
	}

    public void OnPhotonPlayerDisconnected(PhotonPlayer player) {
        Debug.Log("Player Disconnected " + player.name);
        // A disconnect after the game has ended is only logged; before that it sets the flag Start
        // reads and reloads this scene.
        if (!Rules.isGameEnded) {
            Debug.Log("Enemy left.");
            Score.enemyDisconnected = true;
            PhotonNetwork.Disconnect();
            Application.LoadLevel("MultiplayerMenu");
        }
    }

    public void closeApplication() {
        Application.Quit();
        promptWindow.SetActive(false);
    }

    public void stayInApplication() {
        promptWindow.SetActive(false);
    }

	[PunRPC]
	public void sendInfo(string enemyNameAux, int enemyId, bool me){
		// Handles only messages from the other role: a client sends false, so only the host
		// handles it, and the host's reply with true is handled only by the client.
		if(isHost!=me){
            Debug.Log("Receiving name " + enemyNameAux);

            Rules.multiplayerEnemyId = enemyId;
			enemyName = enemyNameAux;

            // A received ID equal to this player's own ID means the match is not usable, so the
            // player disconnects and starts over.
            if (Rules.multiplayerEnemyId == PhotonNetwork.player.ID) {
                PhotonNetwork.Disconnect();
                Connect();
            } else {
                loaders.SetActive(false);
                enemyLeaders.SetActive(true);
                enemyLeaders.GetComponent<Text>().text = enemyName;
                counterNumbers.SetActive(true);

                // The host answers with its own info, and the client's reply to that is startGame,
                // so the order is client info, host info, then startGame.
                if (isHost) {
                    Score.leftName = enemyName;
                    playerConnectedToHost = true;
                    GetComponent<PhotonView>().RPC("sendInfo", PhotonTargets.All, playerName, PhotonNetwork.player.ID, isHost);
                } else {
                    Score.rightName = enemyName;
                    GetComponent<PhotonView>().RPC("startGame", PhotonTargets.All);
                }
                sentName = true;
            }
		}
	}

	[PunRPC]
	public void startGame() {
		counterNumbers.SetActive(true);
	}

    IEnumerator lookForAnotherPlayerAfterAWhile() {
        // Random.Range with floats gives a wait anywhere from 5 to 11 seconds.
        yield return new WaitForSeconds(Random.Range(5f, 11f));
        Debug.Log("Waited too long. Looking for another player...");
        if (!playerConnectedToHost && !playerLeftLobbu) {
            PhotonNetwork.Disconnect();
            Connect();
        }
    }
}
