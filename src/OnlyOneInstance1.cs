/*
 * Numbers each awakened instance from its own static counter and destroys the GameObject of any
 * instance not numbered one.
 */
using UnityEngine;

public class OnlyOneInstance1 : MonoBehaviour {

	private int id = -1;
	
	public static int instanceCounter = 0;
	
	// Use this for initialization
	void Awake () {
		instanceCounter++;
		if (id == -1) {
			id = instanceCounter;
		}
		if (id != 1) {
			Destroy (gameObject);
		}
	}
}
