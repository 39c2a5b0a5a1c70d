/*
 * When a layer 9 collider enters this trigger, it turns off the PolygonCollider2D of every active
 * skin. A coroutine for each skin turns it back on after timeSleeping seconds.
 */
using UnityEngine;
using System.Collections;

public class BottomTresspass : MonoBehaviour {
	public GameObject[] skins;
	public float timeSleeping = 0.5f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
			
	}
	void OnTriggerEnter2D(Collider2D other){
		if (other.gameObject.layer == 9) {
			Debug.Log ("Tresspasss!!!!!!!!!!!!");
			foreach (GameObject skin in skins) {
				if (skin.GetActive ()) {
					Debug.Log ("Removing: " + skin.name);
					skin.GetComponent<PolygonCollider2D> ().enabled = false;
					StartCoroutine (reactivateDelayed (skin.GetComponent<PolygonCollider2D> ()));
				}
			}
		}
	}

	/// <summary>
	/// Each entry starts its own coroutines, so overlapping entries re-enable a collider at
	/// separate times.
	/// </summary>
	IEnumerator reactivateDelayed(PolygonCollider2D poly){
		yield return new WaitForSeconds (timeSleeping);
		poly.enabled = true;
	}
}
