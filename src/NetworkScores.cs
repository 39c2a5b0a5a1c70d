/*
 * One-shot network ready signal. The owner's copy destroys itself on its first Update, since
 * otherPlayerReady starts true. The other client's copy waits until the received value is true,
 * marks the opponent's side ready in the static flags, then destroys itself.
 */
using UnityEngine;

public class NetworkScores : Photon.MonoBehaviour
{
    /// <summary>
    /// Starts true, so the owner sends true and its copy is removed on its first Update.
    /// </summary>
    public bool otherPlayerReady = true;
    public static bool leftPlayerReady = false;
    public static bool rightPlayerReady = false;
    public static bool restartGame = false;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (photonView.isMine)
        {
            if (otherPlayerReady)
            {
                Destroy(this.gameObject);
            }
        }
        else
        {
            if (otherPlayerReady)
            {
                // The opponent is on the opposite side. A left player marks the right side ready,
                // and a right player marks the left side.
                if (Rules.playerIsLeft)
                {
                    rightPlayerReady = true;
                }
                else if (!Rules.playerIsLeft)
                {
                    leftPlayerReady = true;
                }
                
                Destroy(this.gameObject);
            }
            
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(otherPlayerReady);
        }
        else
        {
            otherPlayerReady = (bool)stream.ReceiveNext();
        }
    }
}
