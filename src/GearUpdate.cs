/*
 * Maps the scroll bar to the vehicle gear: a value of 0 sets Gear true with the D icon, and any
 * other value sets it false with the R icon.
 */
using UnityEngine;

public class GearUpdate : MonoBehaviour {

	public UISprite label;
	public UIScrollBar scrollbar;

	void Start () {
	
	}

	public void UpdateGear () {
		if (scrollbar.value == 0) {
			label.spriteName = "IconButton_BackgroundRoundD";
			VehicleManager.Instance.Gear = true;
		} else {
			label.spriteName = "IconButton_BackgroundRoundR";
			VehicleManager.Instance.Gear = false;
		}
	}

}
