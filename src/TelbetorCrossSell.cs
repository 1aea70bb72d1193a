/*
 * Android bridge that creates a single cross-sell Java object and calls into it.
 */
using UnityEngine;

public class TelbetorCrossSell
{
	private static AndroidJavaObject _crossSellObject;
	
	public static string Show()
	{
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		
		// The object is created once and reused; SetAllowAd does nothing until Show has run.
		if (_crossSellObject == null)
		{
            _crossSellObject = new AndroidJavaObject("com.telbetor.promotion.CrossSell");
        }
        
        // This passes the current Unity activity and a fixed URL, and returns the Java method's
        // string.
        return _crossSellObject.Call<string>("ShowCrossSell", cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"), "http://crosssell.example/iphone/pushnotification/interstitiel_android.php?app=qubes");
	}
	
	public static void SetAllowAd(bool adAllowed)
	{
		if (_crossSellObject != null)
			_crossSellObject.Call("SetAllowAd", adAllowed);
	}
}
