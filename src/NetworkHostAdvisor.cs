/*
 * Networked marker for a room player that shares its name. Start can place it at its own transform
 * or at customPosition. The owner streams position, rotation and enemyName. On the other client,
 * Update eases toward the received values and writes enemyName and enemyJoined into
 * MultiplayerMenuScriptLobbying's static fields every frame. Those statics are how the lobby
 * learns an opponent has joined.
 */
using UnityEngine;

public class NetworkHostAdvisor : Photon.MonoBehaviour
{
    private Vector3 realPosition = Vector3.zero;
    private Quaternion realRotation = Quaternion.identity;
    public bool startPositionHere = false;
    public bool startPositionCustom = false;
    public Transform customPosition;
    public string enemyName;
    private float lastUpdateTime = 0;

    // Use this for initialization
    void Start()
    {
        if (startPositionHere)
        {
            realPosition = this.transform.position;
            realRotation = this.transform.rotation;
            this.transform.position = realPosition;
            this.transform.rotation = realRotation;
        }

        // Runs after the startPositionHere block, so customPosition wins when both flags are set.
        if (startPositionCustom)
        {
            Debug.Log("Starting position as a MAIN player");
            realPosition = customPosition.position;
            realRotation = customPosition.rotation;
            this.transform.position = realPosition;
            this.transform.rotation = realRotation;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (photonView.isMine)
        {

        }
        else
        {
            // Moves 10% of the remaining gap each frame, so smoothing speed depends on frame rate.
            this.transform.position = Vector3.Lerp(this.transform.position, realPosition, 0.1f);
            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, realRotation, 0.1f);

            // Only a copy owned by another client reaches here, so its existence is what marks the
            // opponent as joined.
            MultiplayerMenuScriptLobbying.enemyName = enemyName;
            MultiplayerMenuScriptLobbying.enemyJoined = true;
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            // Write order must match the reads below: position, rotation, then name.
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(this.enemyName);
        }
        else
        {
            realPosition = (Vector3)stream.ReceiveNext();
            realRotation = (Quaternion)stream.ReceiveNext();
            enemyName = (string)stream.ReceiveNext();
        }
    }
}
