/*
 * Opens the feed dialog in the browser, with a post built from the inspector string fields.
 * Victory and loss both send the same post. ShareToFacebook does not post at all: it asks an
 * Android plugin to show an ad for the current activity. OnGUI shows status only when
 * Rules.debugModeOn is set.
 */
using UnityEngine;
using Facebook.MiniJSON;
using Soomla.Profile;

public class FacebookShare : MonoBehaviour {

	public bool loggedIn = false;
    string status = "Ok.";

    void OnGUI()
    {    
        if (Rules.debugModeOn)
        {
            GUILayout.Label("\n\n\n\nSocial status: " + status);
        }
    }

    //Post na wall

    private const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
    private const string FACEBOOK_URL = "http://www.facebook.com/dialog/feed";
    
    public string linkParameter = "www.google.com";
    public string nameParameter = "I'm playing VOLL\u00ADE\u00ADY\u00ADB\u00ADALL: Volley King!!";
    public string captionParameter = "And i love it!!";
    public string descriptionParameter = "Intense gameplay and multiplayer!! Play it now!!";
    public string pictureParameter = "http://i.imgur.com/s8UMErK.jpg";
    public string redirectParameter = "http://www.facebook.com/";
    
	// Use this for initialization
	void Start () {
	
	}
	
	public void ShareToFacebook() {
        // Gets the running Android activity through Unity's UnityPlayer class. This needs the
        // Android player and the plugin's Java class in the build.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject javaActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass pluging = new AndroidJavaClass("io.display.unity3dplugin.ShowAds");
        pluging.CallStatic("ShowAds", javaActivity, "YOUR_DISPLAYIO_APP_ID", "YOUR_DISPLAYIO_PLACEMENT_ID_FACEBOOK");
    }

    /// <summary>
    /// Victory and loss differ only in the button that calls them; the post text comes from the
    /// fields alone.
    /// </summary>
    public void ShareToFacebookVictory() {
        ShareToFacebookFeed();
    }

    public void ShareToFacebookLoss()
    {
        ShareToFacebookFeed();
    }

    void ShareToFacebookFeed()
    {
        Application.OpenURL(FACEBOOK_URL + "?app_id=" + WWW.EscapeURL(FACEBOOK_APP_ID) + "&link=" + WWW.EscapeURL(linkParameter)
            + "&name=" + WWW.EscapeURL(nameParameter) + "&caption=" + WWW.EscapeURL(captionParameter)
            + "&description=" + WWW.EscapeURL(descriptionParameter) + "&picture=" + WWW.EscapeURL(pictureParameter)
            + "&redirect_uri=" + WWW.EscapeURL(redirectParameter));
    }
}
