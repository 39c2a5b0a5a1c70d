using UnityEngine;

public class iOSRestorePurchaseEnabler : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Hides this object on its first frame.
		this.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
