using UnityEngine;
using UnityEngine.UI;

public class ShowScore : MonoBehaviour {

	// Use this for initialization
	void Start () {
		gameObject.GetComponent<Text>().text = Score.totalScore;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
