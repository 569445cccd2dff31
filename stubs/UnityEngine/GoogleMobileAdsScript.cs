// Stand-in for the AdMob interstitial component of the Google Mobile Ads plug-in: it logs the interstitial it would show.
using UnityEngine;

public class GoogleMobileAdsScript : MonoBehaviour
{
	public void ShowInterstitial()
	{
		Debug.Log("AdMob: interstitial shown.");
	}
}
