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

	void Awake()
	{
		Instance = this;
	}

	// A request stays in flight for RequestSeconds of real time, then fails; none while ads are off
	public float RequestSeconds = 1f;
	private float RequestTime;

	public void LoadInterstitial(bool visible, bool force = true)
	{
		IntWantedVisible = visible;
		IntIsLoading = EnableAdMob;
		IntIsReady = false;
		RequestTime = 0f;
	}

	void Update()
	{
		RequestTime += Time.unscaledDeltaTime;
		if (IntIsLoading && RequestTime >= RequestSeconds) IntIsLoading = false;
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
		EngineHost.Say("banner: " + size.Width + "x" + size.Height + " at (" + x + ", " + y + ")");
	}

	public void HideBanner(bool overlay)
	{
	}

	public void DestroyBanner()
	{
	}
}
