/*
 * Maps hold-to-use touch buttons onto three touch input axes: pressing writes ±1 and releasing
 * writes 0. Accelerator, RightTurn and LeanBackward give +1 and their partners -1. A release
 * zeroes the shared axis even if the partner button is still held.
 */
using UnityEngine;

public class VehicleAccelButtonHandler : MonoBehaviour {
	public enum Type {
		Accelerator,
		Break,
		LeftTurn,
		RightTurn,
		LeanForward,
		LeanBackward
	}

	public VehicleAccelButtonHandler.Type ButtonType;

	private void OnPress(bool IsDown) {
		switch (this.ButtonType) {
			case Type.Accelerator:
			case Type.Break:
				InputManager.Instance.SetAxis("Vertical_TouchInput",
					IsDown ? (this.ButtonType == Type.Accelerator ? 1.0f : -1.0f) : 0.0f);
				break;

			case Type.LeftTurn:
			case Type.RightTurn:
				InputManager.Instance.SetAxis("Horizontal_TouchInput",
					IsDown ? (ButtonType == VehicleAccelButtonHandler.Type.RightTurn ? 1.0f : -1.0f) : 0.0f);
				break;

			case Type.LeanForward:
			case Type.LeanBackward:
				InputManager.Instance.SetAxis("Lean_TouchInput",
					IsDown ? (ButtonType == VehicleAccelButtonHandler.Type.LeanBackward ? 1.0f : -1.0f) : 0.0f);
				break;
		}
	}
}
