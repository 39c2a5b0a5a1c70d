using UnityEngine;
using System.Collections;

public class DestroyAfterAWhile : MonoBehaviour {

	public float destroyTime = 1;

	// Use this for initialization
	void Start () {
		StartCoroutine (startDestroyCountdown ());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator startDestroyCountdown () {
		yield return new WaitForSeconds(destroyTime);
		Destroy (gameObject);
	}
}
