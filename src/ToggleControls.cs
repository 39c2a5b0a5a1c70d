/*
 * Switches between slider (PlayerPrefs Control 0) and joystick (1). It updates the label, the
 * optional slider button, and the CharacterTouch and GUIjoystick flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class ToggleControls : MonoBehaviour {

	public GameObject sliderButton;
	public Text text;
	public static bool isSlider = true;
	
	void Start () {

		if(PlayerPrefs.GetInt("Control") == 0){
			text.text = "SLIDER";
			isSlider = true;
		} else {
			text.text = "JOYSTICK";
			isSlider = false;
		}
	}

	public void toggleControls(){
		
		if(isSlider){
			text.text = "JOYSTICK";
			PlayerPrefs.SetInt("Control",1);
			
			if(sliderButton != null){
				sliderButton.SetActive(false);
			}
			
			CharacterTouch.toggleControlConfiguration = true;
			GUIjoystick.toggleControlConfiguration = false;
		} else {
			text.text = "SLIDER";
			PlayerPrefs.SetInt("Control",0);
			if(sliderButton != null){
				sliderButton.SetActive(true);
			}

			GUIjoystick.toggleControlConfiguration = true;
			CharacterTouch.toggleControlConfiguration = false;
		}
		
		// Flipped after the branch, so each branch acts on the old mode; isSlider is static and
		// shared by every instance.
		isSlider = !isSlider;
	}
}
