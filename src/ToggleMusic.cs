/*
 * Turns music on or off by setting the mixer's Music parameter to 0 or -80 and saving PlayerPrefs
 * Music, where 0 means on. Here isSlider true means on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class ToggleMusic : MonoBehaviour {

	public AudioMixer mixer;
	public Text text;
	public bool isSlider = true;
	
	void Start () {
		if(PlayerPrefs.GetInt("Music") == 0){
			text.text = "ON";
			mixer.SetFloat("Music",0);
			isSlider = true;
		} else {
			text.text = "OFF";
			mixer.SetFloat("Music",-80);
			isSlider = false;
		}
	}
	
	public void toggle(){
		if(isSlider){
			text.text = "OFF";
			mixer.SetFloat("Music",-80);
			PlayerPrefs.SetInt("Music",1);
		} else {
			text.text = "ON";
			mixer.SetFloat("Music",0);
			PlayerPrefs.SetInt("Music",0);
		}	
		
		isSlider = !isSlider;

	}
}
