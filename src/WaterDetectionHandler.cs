/*
 * Tracks whether this object is inside a trigger tagged Water; leaving any such trigger clears the
 * flag, even if another still overlaps.
 */
using UnityEngine;

public class WaterDetectionHandler : MonoBehaviour {
	public bool IsInWater { get; set; }

	public void ResetState() {
		this.IsInWater = false;
	}

	public void OnTriggerEnter(Collider Obj) {
		if (Obj.CompareTag("Water")) this.IsInWater = true;
	}

	public void OnTriggerExit(Collider Obj) {
		if (Obj.CompareTag("Water")) this.ResetState();
	}
}
