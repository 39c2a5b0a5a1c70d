/*
 * Persistent startup object that runs one-time initialization in Start. It sets up the ad SDKs,
 * caps the frame rate at 60, seeds first-time player data in PlayerPrefs, and starts music after a
 * delay. It then reports the install once per installation using marker files, starts an analytics
 * session and initializes the profile service. Every step appends to status, which OnGUI shows in
 * debug mode. OnApplicationPause sends a multiplayer game back to the main menu.
 */
using UnityEngine;
using System.Collections;
using Soomla.Profile;
using System;
using System.IO;

public class MusicPlayer : MonoBehaviour {

	public int id = -1;
    string status = "Starts";
	public static int instanceCounter = 0;

    void OnGUI()
    {
        if (Rules.debugModeOn)
        {
            GUILayout.Label("\n\nInit status: " + status);
        }
    }

    void Start () {
        AdBuddizBinding.SetAndroidPublisherKey("YOUR_ADBUDDIZ_PUBLISHER_KEY");
        AdBuddizBinding.CacheAds();

        //Initializes the display SDK
        Debug.Log("Awoken");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject javaActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass pluging = new AndroidJavaClass("io.display.unity3dplugin.InitSdk");
        pluging.CallStatic("CallInit", javaActivity, "YOUR_DISPLAYIO_APP_ID");

        //Tries to update correct framerate
        Application.targetFrameRate = 60;

        //First time player setup
        if (PlayerPrefs.GetInt("BoughtSkin_0") == 0)
        {
            // GetInt returns 0 for a missing key, so an unset BoughtSkin_0 marks a first run. Such
            // a player gets skin 0 owned and selected, plus 15 coins.
            status += ". First time player";
            Debug.Log(status);

            PlayerPrefs.SetInt("BoughtSkin_0", 1);
            PlayerPrefs.SetInt("SelectedSkin", 0);
            PlayerPrefs.SetInt("Coins", 15);
        }

        //Starts music
        status += ". Starting music";
        Debug.Log(status);

        StartCoroutine(playMusic());
        // Keeps this object alive across scene loads, so the music and the pause handling carry on
        // in later scenes.
        DontDestroyOnLoad(this);

        //Starts ads
        try{
            status += ". Starting ads";
            Debug.Log(status);
        }catch (Exception e){
            status += ". Error: " + e.ToString();
            Debug.Log(status);
        }

        //Send install signal to Voluum
        try
        {
            // The marker file in persistentDataPath outlives restarts. Only its existence is
            // checked, so the install and conversion reports run once until app data is cleared.
            string path = Path.Combine(Application.persistentDataPath, "VolleyKing.file");
            if (!File.Exists(path))
            {
                status += ". Starting voluum (first time). File: " + path;
                Debug.Log(status);

                //Write File
                FileStream f = File.Open(path, FileMode.Create, FileAccess.Write);
                StreamWriter sw = new StreamWriter(f);
                sw.WriteLine("VolleyKingInit " + Rules.gameVersion);
                // Closing the writer flushes the line into the file before the stream is closed.
                sw.Close();
                f.Close();

                // The marker is written before reporting. If reporting throws, the error is logged
                // to status and the next launch still skips the reports.
                voluumBinding.ReportInstall();
                voluumBinding.ReportConversion("0.0");
            }else{
                status += ". Voluum not started (second time)";
                Debug.Log(status);
            }
        }catch (Exception e){
            status += ". Error Voluum: " + e.ToString();
            Debug.Log(status);
        }

        //Send install to flurry
        try
        {
            status += ". Starting flurry";
            Debug.Log(status);

            // The session and the "Game Starts" event happen on every launch. "Install" is guarded
            // by a second, separate marker file, so the two install reports succeed or fail
            // independently.
            Analytics.MonoSingleton<Analytics.Flurry>.Instance.StartSession("YOUR_FLURRY_IOS_API_KEY", "YOUR_FLURRY_ANDROID_API_KEY");
            Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("Game Starts");
            
            string path2 = Path.Combine(Application.persistentDataPath, "VolleyKing.file2");
            if (!File.Exists(path2))
            {
                status += ". Logging flurry install (first time). File: " + path2;
                Debug.Log(status);

                //Write File
                FileStream f = File.Open(path2, FileMode.Create, FileAccess.Write);
                StreamWriter sw = new StreamWriter(f);
                sw.WriteLine("VolleyKingInit " + Rules.gameVersion);
                sw.Close();
                f.Close();

                Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogEvent("Install");
            }
            else
            {
                status += ". Flurry log about install not started (second time)";
                Debug.Log(status);
            }
        }catch (Exception e){
            status += ". Error: " + e.ToString();
            Debug.Log(status);
        }

        // Each service has its own try block, so a failure is only appended to status and the
        // later steps still run.
        try{
            status += ". Initializing Soomla Profile";
            SoomlaProfile.Initialize();
        }catch (Exception e){
            status += ". Error: " + e.ToString();
            Debug.Log(status);
        }

        //Final message
        status += ". Finished init.";
        Debug.Log(status);

    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Pausing in a multiplayer game clears the flag, leaves the network session and loads
            // the main menu. Resuming does nothing.
            if (Rules.isMultiplayer)
            {
                Rules.isMultiplayer = false;
                PhotonNetwork.Disconnect();
                Application.LoadLevel("MainMenu");
            }
        }
        else
        {
        }
    }

    IEnumerator playMusic()
    {
        yield return new WaitForSeconds(3);
        GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Static, so a single binding is shared by every instance and scene.
    /// </summary>
    public static VoluumBinding voluumBinding = new VoluumBinding();
    
}
