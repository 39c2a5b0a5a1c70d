using UnityEngine;

public class RemoveAdsEnabler : MonoBehaviour {
    public static GameObject adsButton;

	// Use this for initialization
	void Start () {
        if (PlayerPrefs.GetInt("AdsRemoved") == 0) {
            gameObject.SetActive(true);
        } else {
            string toSend = "0.12";
            MusicPlayer.voluumBinding.ReportConversion(toSend);
            gameObject.SetActive(false);
        }
        adsButton = gameObject;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
