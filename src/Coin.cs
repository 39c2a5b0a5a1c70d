using UnityEngine;

/// <summary>
/// A coin caught by the player's slime (its enabled Character) adds one coin and goes away.
/// </summary>
public class Coin : MonoBehaviour {
	private bool caught;

	void OnTriggerEnter2D (Collider2D other) {
		Rigidbody2D body = other.attachedRigidbody;
		Character character = body == null ? null : body.GetComponent<Character> ();
		// Each collider of the slime that enters counts as a touch; the coin is caught once.
		if (!caught && character != null && character.enabled) {
			caught = true;
			Score.myCoins++;
			PlayerPrefs.SetInt ("Coins", PlayerPrefs.GetInt ("Coins") + 1);
			Score.gotTutorialCoin = true;
			Destroy (gameObject);
		}
	}
}
