// Stand-in for the Soomla profile (social sign-in) plug-in, the editor window its example opens,
// and the Facebook MiniJSON namespace the game only names in a using line. Each call is logged;
// nothing is shown or sent.
using UnityEngine;

namespace Soomla.Profile
{
	public static class SoomlaProfile
	{
		public static void Initialize()
		{
			Debug.Log("SoomlaProfile.Initialize()");
		}
	}
}

namespace Facebook.MiniJSON
{
	/// <summary>Only named by FacebookShare's using line.</summary>
	public static class Json { }
}

public static class ExampleWindow
{
	public static void OpenWindow()
	{
		Debug.Log("ExampleWindow.OpenWindow()");
	}
}
