using UnityEngine;

public class ButtonSound : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// For UI button events; needs an AudioSource on the same object.
    /// </summary>
    public void playSound()
    {
        GetComponent<AudioSource>().Play();
    }
}
