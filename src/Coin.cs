using UnityEngine;

/// <summary>
/// A coin caught by the player's slime (its enabled Character) adds one coin and goes away.
/// </summary>
public class Coin : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D other) {
		Rigidbody2D body = other.attachedRigidbody;
		Character character = body == null ? null : body.GetComponent<Character> ();
		if (character != null && character.enabled) {
			Score.myCoins++;
			PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins") + 1);
			Score.gotTutorialCoin = true;
			Destroy (gameObject);
		}
	}
}
