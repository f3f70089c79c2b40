// Stand-in for the game's AdMob wrapper: there is no network, so no ad ever loads; a banner request is told
// to the host (none while EnableAdMob is off).
using GoogleMobileAds.Api;
using UnityEngine;

public class AdMob_Manager : MonoBehaviour
{
	public static AdMob_Manager Instance;

	public bool EnableAdMob = true;
	public bool IntIsReady;
	public bool IntIsLoading;
	public bool IntWantedVisible;
	public bool BannerVisible;

	void Awake()
	{
		Instance = this;
	}

	public void LoadInterstitial(bool visible, bool force = true)
	{
		IntWantedVisible = visible;
		IntIsLoading = false;
		IntIsReady = false;
	}

	public void CancelInterstitial()
	{
		IntWantedVisible = false;
		IntIsLoading = false;
	}

	public void DestroyInterstitial()
	{
		CancelInterstitial();
		IntIsReady = false;
	}

	public void LoadBanner(AdSize size, int x, int y, bool visible)
	{
		if (!EnableAdMob) return;
		BannerVisible = visible;
		EngineHost.Say("banner: " + size.Width + "x" + size.Height + " at (" + x + ", " + y + ")");
	}

	public void HideBanner(bool overlay)
	{
		BannerVisible = false;
	}

	public void DestroyBanner()
	{
		BannerVisible = false;
	}
}
