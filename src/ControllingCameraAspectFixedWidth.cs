using UnityEngine;

public class ControllingCameraAspectFixedWidth : MonoBehaviour {

	public float value=8.876f;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		Camera.main.orthographicSize = value/Screen.width*Screen.height;
	}
}
