using UnityEngine;

namespace Soomla.Example {
	public class Example : MonoBehaviour {

		// Use this for initialization
		void Start () {
			// Runs once, on the first frame this object is active.
			global::ExampleWindow.OpenWindow();
		}
	}
}
