using UnityEngine;

public class RateAppStore : MonoBehaviour {
    public string appStoreID = "ID";
    public string playStoreID = "com.rio.volleyball";
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void rateApp()
    {
        Debug.Log("Rating app");
        Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("Rated the App");

        //Rate at the market
        Application.OpenURL("market://details?id=" + playStoreID);
    }
}
