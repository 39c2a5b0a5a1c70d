using UnityEngine;
using UnityEngine.UI;

public class TextToggler : MonoBehaviour {

	public Text text;
	public string next = string.Empty;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Swaps the shown text with next, so repeated calls alternate between two strings.
	/// </summary>
	public void toggleText(){
		string textHolder = text.text;
		text.text = next;
		next = textHolder;
	}
}
