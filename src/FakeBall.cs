using UnityEngine;

public class FakeBall : MonoBehaviour {
	public GameObject realBall;

	// Update is called once per frame
	void Update () {
		transform.position = Vector3.Lerp (transform.position, realBall.transform.position, 0.2f); 
	}
}
