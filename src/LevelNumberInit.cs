/*
 * Hides its own object at start in multiplayer or endless mode.
 */
using UnityEngine;

public class LevelNumberInit : MonoBehaviour {
	void Start () {
		if(Rules.isMultiplayer || Rules.endlessMode){
			gameObject.SetActive(false);
		}
	}
	
	void Update () {
	}
}
