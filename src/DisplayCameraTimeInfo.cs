/*
 * Writes the local date, as day/month/year, and the culture's long time onto this object's UILabel
 * every frame.
 */
using System;
using UnityEngine;

public class DisplayCameraTimeInfo : MonoBehaviour {
	private UILabel SelfLabel;

	private void Awake() {
		this.SelfLabel = base.GetComponent<UILabel>();
	}

	private void Update() {
		DateTime CurTime = DateTime.Now;
		this.SelfLabel.text = CurTime.ToString("dd/MM/yyyy") + "\n" + CurTime.ToString("T");
	}
}
