/*
 * A single shared instance tracks remaining fuel and keeps a bar widget in step with it through
 * SetFuel. DrainFuel shows a refill hint once when fuel reaches 0.5. When fuel runs out, it pauses
 * the game, shows the out-of-fuel screen, zeroes the input axes and refills the tank.
 */
using UnityEngine;

public class FuelManager : MonoBehaviour {

	public static FuelManager Instance;
	public bool CanRefillOnGasStation;
	public UIWidget FuelbarForeground;
	public float RemainingFuel { get; private set; }
	public float MaxFuel = 5.00f;
	
	private bool FocusState = true;
	private bool FirstTime = true;

	void Awake () {
		// A later duplicate destroys its own GameObject and returns before ResetFuel.
		if(!Instance) {
			Instance = this;
		}
		else {
			Destroy(gameObject);
			return;
		}

		ResetFuel();
	}

	void OnApplicationFocus ( bool HasFocus ) {
		FocusState = HasFocus;
	}

	public void DrainFuel ( float DrainAmount ) {
		if(RemainingFuel <= 0) {
			return;
		}

		// The absolute value means a negative amount also drains.
		SetFuel(RemainingFuel - Mathf.Abs(DrainAmount));

		if (RemainingFuel <= 0.5f && (FirstTime)) {
			IngameMessageManager.Instance.ShowMessage("You can refill fuel on gas station", 2, 0.5f, false);
			FirstTime = false;
		}

		if(RemainingFuel <= 0) {
			Time.timeScale = 0;
			GameManager.Instance.SetPausedState(true);
			ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.OutOfFuel, true);
			InputManager.Instance.SetAxis("Vertical_TouchInput", 0.0f);
			InputManager.Instance.SetAxis("Horizontal_TouchInput", 0.0f);
			InputManager.Instance.SetAxis("Lean_TouchInput", 0.0f);
			InputManager.Instance.SetAxis("Acceleration", 0.0f);
			GameManager.Instance.AnalyticsTotalRefuels++;
			ResetFuel();
		}
	}

	public void SetMinFuel () {
		// Raises fuel to a quarter of MaxFuel, which is 1.25 with the default of 5, but only when
		// fuel is below that.
		if (RemainingFuel < (MaxFuel / 4.00f))
			SetFuel(MaxFuel / 4.00f);
	}
	
	public void ResetFuel () {
		SetFuel(MaxFuel);
	}

	private void SetFuel ( float Value ) {
		RemainingFuel = Value;

		// Sets the bar's right anchor to the fuel fraction, so 2.5 of 5 anchors it at 0.5.
		FuelbarForeground.rightAnchor.Set(RemainingFuel / MaxFuel, -5f);
		FuelbarForeground.ResetAndUpdateAnchors();
	}
}
