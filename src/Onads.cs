/*
 * When StartThis is called, calls a static Call method on an Android plugin class, passing the
 * current Unity activity.
 */
using UnityEngine;

public class Onads : MonoBehaviour {

	public void StartThis(){
		AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject objActivity= jclass.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass jclass1= new AndroidJavaClass("display.io.unity3dplugin.UnityPlug");
		jclass1.CallStatic("Call",objActivity);

	}
}
