/*
 * Outside the editor, on every sixth start as counted by the shared
 * GameSettings.INTERSTITIAL_OPENED, calls an Android Java plugin's showInterstitial on the current
 * Unity activity.
 */
using UnityEngine;

public class InterstitialPlugin : MonoBehaviour {
	
	string interstitialId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	string  interstitialIOSId = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";
	
	void Start () {
		if(Application.isEditor)
			return;

		// The counter starts at 0, so the 1st, 7th and 13th starts show the interstitial.
		if(GameSettings.INTERSTITIAL_OPENED%6 == 0){
			AndroidJavaClass  unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");

			AndroidJavaClass objClass = new AndroidJavaClass("com.cyverex.unityadmobplugin.InterstitialActivity");
			AndroidJavaObject instObj = objClass.CallStatic<AndroidJavaObject>("getInstance");
			instObj.Call ("showInterstitial", currentActivity, interstitialId);
		}
		GameSettings.INTERSTITIAL_OPENED ++;
	}

}
