using UnityEngine;
using System.Collections;
using StartApp;

public class TwitterShare : MonoBehaviour
{

    private const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";
    private const string TWEET_LANGUAGE = "en"; // replace with 2 letter code for your language
    public string textToDisplay;
    public static bool shareNow = false;
    bool shared = false;


    public string title = "";                               // to hold the title from the api service
    public string id = "";                                 // to hold the id from the api calls
    public System.Collections.ArrayList but_title;            // to hold the title of the the buttons(here i m using only 3 buttons)
    public System.Collections.ArrayList but_image;            // to hold the image to load for the buttons

    string Url;                                     // to hold the api service url
    public string serviceData;                            // the #html code# data is fetched from coroutines from the service url and saved into this variable
    string status = "nothing";

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Despite the name, this shows an ad from one of three networks.
    /// </summary>
    public void ShareToTwitter()
    {
        // The int overload excludes the max, so ad is 1, 2 or 3, each about a third of the time.
        int ad = UnityEngine.Random.Range(1, 4);

        if (ad == 1)
        {
            // StartApp is initialised, loaded and shown together on every call.
            StartAppWrapper.init();
            StartAppWrapper.loadAd();
            StartAppWrapper.showAd();
        }
        else if (ad == 2)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject javaActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass pluging = new AndroidJavaClass("io.display.unity3dplugin.ShowAds");
            pluging.CallStatic("ShowAds", javaActivity, "YOUR_DISPLAYIO_APP_ID", "YOUR_DISPLAYIO_PLACEMENT_ID_TWITTER");
        }
        else
        {
            AdBuddizBinding.ShowAd();
        }
    }

    public void ShareToTwitterVictory()
    {
        ShareToTwitterIntent();
    }

    public void ShareToTwitterLoss()
    {
        ShareToTwitterIntent();
    }

    void ShareToTwitterIntent()
    {
        Application.OpenURL(TWITTER_ADDRESS + "?text=" + WWW.EscapeURL(textToDisplay) + "&lang=" + WWW.EscapeURL(TWEET_LANGUAGE));
    }


    /// <summary>
    /// Fetches Url asynchronously; the body ends up in serviceData.
    /// </summary>
    void GetData()
    {
        WWW data = new WWW(Url);        //create an object of WWW to recieve the data
        // Started by name, so only StopCoroutine with the same name can stop it.
        StartCoroutine("GetdataEnumerator", data);       // invoke  the coroutine with the request
    }
    IEnumerator GetdataEnumerator(WWW www)
    {
        yield return www;

        // A null error means success; on failure serviceData keeps its old value.
        if (www.error == null)
        {
            serviceData = (www.text);           // get the data from the url as a string
            Debug.Log(serviceData);
        }
        else
        {
            Debug.Log(www.error);               // if there is any error
        }
    }

}
