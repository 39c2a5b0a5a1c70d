using UnityEngine;
using UnityEngine.UI;

public class ShowLevel : MonoBehaviour {

	public int offset;

	// Use this for initialization
	void Start () {
			gameObject.GetComponent<Text>().text = (Rules.difficulty+offset).ToString();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
