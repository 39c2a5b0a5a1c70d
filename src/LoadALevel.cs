using UnityEngine;
using System.Collections;

public class LoadALevel : MonoBehaviour {

	public string levelToLoad = "MainMenu";

	// Use this for initialization
	void Start () {
		StartCoroutine (loadLevel ());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator loadLevel () {
		yield return new WaitForSeconds(1f);
		Application.LoadLevel(levelToLoad);
	}
}
