using UnityEngine;

public class EnemyPlayerDisconnected : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void closeWindow()
    {
        // Only hides the window; no reconnect or scene change happens here.
        this.gameObject.SetActive(false);
    }
}
