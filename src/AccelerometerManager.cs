using UnityEngine;

public class AccelerometerManager : MonoBehaviour
{
	public static AccelerometerManager Instance;
	public float Sensitivity = 2.0f;

	// The device's tilt that counts as level
	private Vector3 Calibration;

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	public void SetCalibrationAngle()
	{
		Calibration = Input.acceleration;
	}

	// Tilt steers only in game with the Tilt method and no controller; otherwise it leaves no steering behind
	void Update()
	{
		bool IsTilting = GameManager.Instance.SelectedControlMethod == GameManager.ControlMethods.Tilt
			&& ScreenManager.Instance.IsIngame() && !InputManager.Instance.IsControllerActive;

		InputManager.Instance.SetAxis("Acceleration", IsTilting ? Mathf.Clamp((Input.acceleration.x - Calibration.x) * Sensitivity, -1.0f, 1.0f) : 0.0f);
	}
}
