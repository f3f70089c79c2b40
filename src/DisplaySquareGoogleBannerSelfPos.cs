/*
 * Sizes this widget to a 300 by 250 banner area, scaled by screen density and the UI root scale.
 * Two frames later it converts the widget's top-left corner from screen pixels to density units
 * and asks the ad manager to load a medium rectangle banner there. The widget's authored anchor
 * offsets are captured in Awake and reapplied on each enable.
 */
using System.Collections;
using GoogleMobileAds.Api;
using UnityEngine;

public class DisplaySquareGoogleBannerSelfPos : MonoBehaviour {
	private UIWidget SelfWidget;
	private float ScrHeight;
	private float ScrDPI;

	private Vector2 StoredAlignmentAnchors = Vector2.zero;

	private void Awake() {
		this.SelfWidget = base.GetComponent<UIWidget>();
		this.ScrHeight = Screen.height;
		this.ScrDPI = JarLoader.GetDensity();

		this.StoredAlignmentAnchors = new Vector2(this.SelfWidget.leftAnchor.absolute,
			this.SelfWidget.topAnchor.absolute);
	}

	private void OnEnable() {
		// A density of zero or less would break the divisions below, so 160 is used instead,
		// making the scale factor 1.
		if (this.ScrDPI <= 0f) {
			GoogleAnalytics.Instance.LogError("DPI checks failed! Falling back to default!", false);
			this.ScrDPI = 160f;
		}

		UIRoot BasicUIRoot = GameManager.Instance.NGUIUIRoot;

		this.SelfWidget.UpdateAnchors();
		this.SelfWidget.leftAnchor.absolute = Mathf.RoundToInt(this.StoredAlignmentAnchors.x);
		this.SelfWidget.topAnchor.absolute = Mathf.RoundToInt(this.StoredAlignmentAnchors.y);
		this.SelfWidget.UpdateAnchors();

		this.SelfWidget.width = Mathf.RoundToInt(300f * BasicUIRoot.pixelSizeAdjustment *
		                                         (this.ScrDPI / 160f));

		this.SelfWidget.height = Mathf.RoundToInt(250f * BasicUIRoot.pixelSizeAdjustment *
		                                          (this.ScrDPI / 160f));

		base.StartCoroutine(this.CalculateAdPosition());
	}

	private IEnumerator CalculateAdPosition() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		Camera SelfUICamera = GameManager.Instance.NGUIUICamera;

		Bounds SelfBounds = NGUIMath.CalculateAbsoluteWidgetBounds(this.SelfWidget.transform);
		Vector3 ScreenPoint = SelfUICamera.WorldToScreenPoint(
			new Vector3(SelfBounds.min.x, SelfBounds.max.y, 0f));

		// Pixels become density units by dividing by DPI/160, and y is flipped to count from the
		// top. At 320 DPI on a 1920 pixel tall screen, a corner at (200, 1800) gives (100, 60).
		int xPos = Mathf.RoundToInt(ScreenPoint.x / (this.ScrDPI / 160f));
		int yPos = Mathf.RoundToInt((this.ScrHeight - ScreenPoint.y) / (this.ScrDPI / 160f));

		AdMob_Manager.Instance.LoadBanner(AdSize.MediumRectangle, xPos, yPos, true);
	}
}
