using UnityEngine;

public class RemoveAdsEnabler : MonoBehaviour {
    public static GameObject adsButton;

	// Use this for initialization
	void Start () {
        if (PlayerPrefs.GetInt("AdsRemoved") == 0) {
            gameObject.SetActive(true);
        } else {
            MusicPlayer.voluumBinding.ReportConversion("0.12");
            gameObject.SetActive(false);
        }
        adsButton = gameObject;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
