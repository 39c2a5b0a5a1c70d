/*
 * Starts a match. Offline, it hides the button and shows the counter. In multiplayer, it marks
 * this side ready, spawns the network scripts over Photon and shows the waiting window.
 */
using UnityEngine;

public class StartGameButton : MonoBehaviour {

	public GameObject counter;
	public GameObject button;
	public GameObject waitingWindow;
	public GameObject NetworkScoresContainer;

	public void startGame(){

		if (Rules.isMultiplayer) {
			if (Rules.playerIsLeft) {
				NetworkScores.leftPlayerReady = true;
			} else if(!Rules.playerIsLeft) {
				NetworkScores.rightPlayerReady = true;
			}
			PhotonNetwork.Instantiate ("NetworkMultiplayerScripts", Vector3.zero, Quaternion.identity, 0);
			waitingWindow.SetActive(true);
			button.SetActive(false);

		} else {
			button.SetActive (false);
			counter.SetActive (true);
		}


	}
}
