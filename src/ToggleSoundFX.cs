/*
 * Turns sound effects on or off. It sets the SoundFX mixer parameter to 0 or -80 and saves
 * PlayerPrefs SoundFX, where 0 means on. Here isSlider true means on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class ToggleSoundFX : MonoBehaviour {
	
	public AudioMixer mixer;
	public Text text;
	public bool isSlider = true;
	
	void Start () {

		if (PlayerPrefs.GetInt ("SoundFX") == 0) {
			text.text = "ON";
			mixer.SetFloat("SoundFX",0);
			isSlider = true;
		} else {
			text.text = "OFF";
			mixer.SetFloat("SoundFX",-80);
			isSlider = false;
		}
	}
	
	public void toggle(){
		if(isSlider){
			text.text = "OFF";
			mixer.SetFloat("SoundFX",-80);
			PlayerPrefs.SetInt("SoundFX",1);
		} else {
			text.text = "ON";
			mixer.SetFloat("SoundFX",0);
			PlayerPrefs.SetInt("SoundFX",0);
		}
		isSlider = !isSlider;
	}
}
