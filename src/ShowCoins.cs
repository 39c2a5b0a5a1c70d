using UnityEngine;
using UnityEngine.UI;

public class ShowCoins : MonoBehaviour {


	// Use this for initialization
	void Start () {
		gameObject.GetComponent<Text>().text = Score.sessionCoins.ToString();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
