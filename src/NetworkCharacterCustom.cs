/*
 * Drives a player character in networked and single-player games. On the owning client,
 * FixedUpdate returns the character to its start position with zero velocity when it leaves the
 * play area. On other clients, the copy eases its x toward the received position, copies the
 * rotation, performs jumps requested by RPC and shows the enemy's skin. OnPhotonSerializeView
 * streams position, rotation and velocity from the owner into the real* fields. A collision by the
 * owner with layer 9 broadcasts slimeTouchedTheBall, which snaps the copy on the other side.
 */
using UnityEngine;

public class NetworkCharacterCustom : Photon.MonoBehaviour
{
    private Vector3 realPosition = Vector3.zero;
    private Vector2 realSpeed = Vector2.zero;
    private Quaternion realRotation = Quaternion.identity;
    private Vector2 realVelocity = Vector2.zero;

    private float realPositionX = 0;
    public bool remoteNotRigidBody = true;
    public bool startPositionHere = false;
    public bool startPositionCustom = false;
    public Transform customPosition;
    private float lastUpdateTime = 0;

    //Caso eu queira esconder o player verde para questões de camuflagem
    public bool hideMine = false;
    public Material transparentMaterial;

    public float moveSpeed = 10.0f; //The forward motion speed
    public float maxSpeed = 30;

    //Variables to be used on FixedUpdate (the physics system)
    private bool rigidBodyDestroyed = false;
    public GameObject[] skinList;

    private float actualXSpeed = 0;
    private Rigidbody2D rigidBody;
    public int jumpForce = 450000;
    private bool hasToJump = false;
    private bool isRemotelyInitialized = false;
    private Vector3 initialPosition;

    private Vector3 syncStartPosition = Vector2.zero;
    private Vector3 syncEndPosition = Vector2.zero;

    private float lastSynchronizationTime = 0f;
    private float syncDelay = 0f;
    private float syncTime = 0f;
    public float[] limits;

    // Use this for initialization
    void Start()
    {
        initialPosition = transform.position;

        rigidBody = GetComponent<Rigidbody2D>();

        // Single-player characters and the local multiplayer character use the saved SelectedSkin.
        // Remote copies get their skin in FixedUpdate from Rules.enemySkin.
        if (Rules.isMultiplayer && photonView.isMine)
        {
            skinList[PlayerPrefs.GetInt("SelectedSkin")].SetActive(true);
        }
        if (!Rules.isMultiplayer)
        {
            skinList[PlayerPrefs.GetInt("SelectedSkin")].SetActive(true);
        }

    }

    private void FixedUpdate()
    {
        if (photonView.isMine)
        {
            // The play area is x from -9.13 to 9.13 and y from -3.36 to 10. For example, x = 9.2
            // resets the character to initialPosition.
            if (transform.position.x > 9.13f || transform.position.x < -9.13f || transform.position.y > 10f || transform.position.y < -3.36f)
            {
                transform.position = initialPosition;
                rigidBody.velocity = new Vector2(0, 0);
            }
        }
        else
        {

            // doRemoteJump only raises this flag; the force is applied here in the physics step.
            // The flag is cleared first, so each request gives one jump.
            if (hasToJump)
            {
                hasToJump = false;

                rigidBody.AddForce(new Vector2(0, jumpForce));

                GetComponent<AudioSource>().Play();
            }

            // Only x follows the network; y stays with this copy's own physics, including remote
            // jumps. Each fixed step closes 20% of the gap, so a gap from 0 to 1 moves to 0.2,
            // then 0.36.
            transform.position = Vector2.Lerp(transform.position, new Vector3(realPosition.x, transform.position.y, transform.position.z), 0.2f);
            transform.rotation = realRotation;

            // -1 means no enemy skin is known. Otherwise every skin is hidden and the enemy's skin
            // shown, on each fixed step.
            if (Rules.enemySkin != -1)
            {
                //This player is holding other skin
                foreach (GameObject skin in skinList)
                {
                    skin.SetActive(false);
                }
                skinList[Rules.enemySkin].SetActive(true);
            }
        }
    }

    //Serializa as mudanças nas redes
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Reads must match the write order: position, rotation, then velocity. The received
        // velocity is stored in realSpeed.
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);
            stream.SendNext(rigidBody.velocity);
        }
        else
        {
            realPosition = (Vector3)stream.ReceiveNext();
            realRotation = (Quaternion)stream.ReceiveNext();
            realSpeed = (Vector2)stream.ReceiveNext();
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // Only the owner in a multiplayer game sends this, so each contact produces one broadcast.
        if (Rules.isMultiplayer && photonView.isMine && other.gameObject.layer == 9)
        {
            //Touched the ball!!!
            photonView.GetComponent<PhotonView>().RPC("slimeTouchedTheBall", PhotonTargets.All, this.transform.position, this.transform.rotation, rigidBody.velocity, Rules.playerIsLeft);
        }

    }

    [PunRPC]
    public void slimeTouchedTheBall(Vector3 position, Quaternion rotation, Vector2 velocity, bool sameSide)
    {
        // sameSide carries the sender's Rules.playerIsLeft. The sender's own copy ignores the
        // call, and only the client on the other side applies the pose.
        if (sameSide != Rules.playerIsLeft)
        {
            transform.position = position;
            transform.rotation = rotation;
        }
    }

    [PunRPC]
    public void doRemoteJump(bool sameSide)
    {
        // Same side check as slimeTouchedTheBall, so the jump runs only on the opponent's client.
        if (Rules.playerIsLeft != sameSide)
        {
            hasToJump = true;
        }
    }
}
