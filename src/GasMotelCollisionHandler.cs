/*
 * While a collider tagged GasStation stays in the trigger, marks refilling as allowed and shows
 * the engine hint once; leaving any trigger clears both.
 */
using UnityEngine;

public class GasMotelCollisionHandler : MonoBehaviour {

	private bool Showed;

	
	void OnTriggerStay ( Collider other ) {
		if(other.CompareTag("GasStation")) {
			FuelManager.Instance.CanRefillOnGasStation = true;

			if (!Showed) {
				IngameMessageManager.Instance.ShowMessage("Turn off engine to refill fuel!", 2f, 0.4f, false);
				this.Showed = true;
			}
		}
	}

	void OnTriggerExit ( Collider other ) {
		FuelManager.Instance.CanRefillOnGasStation = false; 
		this.Showed = false;
	}
}
