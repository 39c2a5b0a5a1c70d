using UnityEngine;

public class NetworkPlayerInfo : MonoBehaviour
{
    public string playerName;
    public string playerID;
    public float playerPing;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void joinGame()
    {
        Debug.Log("Joining room " + playerName);
        // The room is joined by playerName, so that field must hold the room's name.
        PhotonNetwork.JoinRoom(playerName);
    }
}
