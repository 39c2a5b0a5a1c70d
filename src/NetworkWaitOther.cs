/*
 * Waiting screen that copies the Rules ready flags into its inspector fields each frame. Once both
 * sides are ready, it shows the counter and hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetworkWaitOther : MonoBehaviour {

    public bool leftReady = false;
    public bool rightReady = false;
    public GameObject counter;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        leftReady = Rules.leftPlayerReady;
        rightReady = Rules.rightPlayerReady;

        if (Rules.leftPlayerReady && Rules.rightPlayerReady)
        {
            counter.SetActive(true);
            // Deactivating stops this Update, so the counter is activated only once.
            gameObject.SetActive(false);
        }

	}
}
