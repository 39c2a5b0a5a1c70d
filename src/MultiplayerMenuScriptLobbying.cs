/*
 * Runs a manual Photon lobby where a player chooses to host or to find a game. Hosting connects
 * and then creates a two-player room named after the saved player name; finding connects and
 * rebuilds a button list of rooms that hold one player. A client joining a room shows the room
 * name as its opponent, spawns a networked HostAdvisor object carrying its own name, and shows the
 * countdown. On the host, Update polls the static enemyJoined flag and shows enemyName once it is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerMenuScriptLobbying : MonoBehaviour {

	public GameObject nameContainer;
	public GameObject hostOrClientContainer;
	public GameObject listContainer;
	public GameObject lobbyContainer;
	public Text playerNameName;
	public Text playerLobbyName;
	public GameObject listPlayerButton;
	public GameObject gridLayouy;
	public GameObject loaders;
	public GameObject enemyLeaders;
	public GameObject counterNumbers;
	public static string enemyName;

	public static string playerName = null;

	private bool isHost;
	private bool isConnected;

	/// <summary>
	/// Read each frame by Update; while it and isHost are true, showEnemy runs every frame.
	/// </summary>
	public static bool enemyJoined;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(enemyJoined && isHost){
			showEnemy();
		}
	}

	public void showNameContainer() {
		nameContainer.SetActive(true);
		hostOrClientContainer.SetActive(false);
		listContainer.SetActive(false);
		lobbyContainer.SetActive(false);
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

	/// <summary>
	/// Only a non-empty name is saved and moves the player on to the host or find choice.
	/// </summary>
	public void setName() {
		if(playerNameName.text!=null && playerNameName.text!=string.Empty){
			PlayerPrefs.SetString("playerName", playerNameName.text);
			playerName = playerNameName.text;
			showHostOrClientContainer();
		}
	}

	public void hostGame() {
		playerLobbyName.text = playerName;
		// isHost must be set before Connect, because OnReceivedRoomListUpdate picks between
		// hosting and listing from it.
		isHost = true;
		Connect();
		showLobbyContainer();
	}

	public void findGame() {
		isHost = false;
		Connect();
		showListContainer();
	}

	public void cancelFindContainer() {
		// Cancelling either search disconnects, so the next host or find starts a fresh
		// connection.
		showHostOrClientContainer();
		PhotonNetwork.Disconnect();
	}

	public void cancelHostContainer() {
		showHostOrClientContainer();	
		PhotonNetwork.Disconnect();
	}

	public void gotoMainMenu() {
		Application.LoadLevel("MainMenu");
	}

	public void Connect(){
		// Connects with a fixed version string rather than Rules.gameVersion.
		PhotonNetwork.ConnectUsingSettings("Pruebas v001");
	}

	void OnFailedToConnectToPhoton(object parameters){
		Debug.Log("Failed to connect to server. Check network: " + parameters);
	}

	void OnGUI(){

        if (Rules.debugModeOn) {
            GUILayout.Label(PhotonNetwork.connectionStateDetailed.ToString());
        }

	}

	/// <summary>
	/// A host creates its room on the list update; a finder rebuilds its button list on every
	/// update.
	/// </summary>
	void OnReceivedRoomListUpdate(){
		if(isHost){
			hostGameNow();
		}
		else{
			listGamesNow();
		}
		isConnected = true;
	}

	void OnJoinedRoom(){
		string roomName = PhotonNetwork.room.name;
		Debug.Log("Joined room " + roomName);
		if(!isHost){
			showLobbyContainer();
			playerLobbyName.text = playerName;
			loaders.SetActive(false);
			enemyLeaders.SetActive(true);
			enemyLeaders.GetComponent<Text>().text = roomName;

			// PhotonNetwork.Instantiate creates the object for everyone in the room from a prefab
			// named HostAdvisor, and the client puts its own name on it.
			GameObject nhaIns = PhotonNetwork.Instantiate("HostAdvisor", Vector3.zero, Quaternion.identity, 0);
			NetworkHostAdvisor nha = nhaIns.GetComponent<NetworkHostAdvisor>();
			nha.enemyName = playerName;

			counterNumbers.SetActive(true);
		}
	}

	void hostGameNow(){
		Debug.Log("Creating room named " + PlayerPrefs.GetString("playerName"));
		// The room is named after the saved player name, which is what finders see in their list.
		PhotonNetwork.CreateRoom(PlayerPrefs.GetString("playerName"), true, true, 2);
	}

	void listGamesNow(){
		Debug.Log("Getting room list...");
		RoomInfo[] rooms = PhotonNetwork.GetRoomList();
		Debug.Log("Found " + rooms.Length + " rooms");
		// Removes the previous buttons so each room list update starts from an empty grid.
		for(int i = gridLayouy.transform.childCount - 1; i >= 0; i--){
			Destroy(gridLayouy.transform.GetChild(i).gameObject);
		}
		foreach(RoomInfo room in rooms){
			Debug.Log("Room found: " + room.name);
			// Lists only rooms with exactly one player, meaning a host still waiting for an
			// opponent.
			if(room.playerCount==1){
				GameObject listPlayerButtonAux = (GameObject)Instantiate(listPlayerButton);

				NetworkPlayerInfo npi = listPlayerButtonAux.GetComponent<NetworkPlayerInfo>();
				npi.playerName = room.name;

				listPlayerButtonAux.SetActive(true);
				// Parenting to the grid lets its layout place the new button.
				listPlayerButtonAux.transform.SetParent(gridLayouy.transform);
				// The button's label is a child named Text, which gets the room name.
				Transform t = listPlayerButtonAux.transform.Find("Text");
				t.gameObject.GetComponent<Text>().text = room.name;
			}
		}
	}

	public void showEnemy(){
		loaders.SetActive(false);
		enemyLeaders.SetActive(true);
		enemyLeaders.GetComponent<Text>().text = enemyName;

		counterNumbers.SetActive(true);
	}

}
