using UnityEngine;
using System.Collections.Generic;

// The truck screen: the money and, per truck, owned or its price
public class BikeSelectUpdater : MonoBehaviour
{
	public static BikeSelectUpdater Instance;
	public UILabel MoneyLabel;
	public List<UILabel> VehicleLabels = new List<UILabel>(); // One per truck, in VehicleManager's order

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	void OnEnable()
	{
		UpdateScreen();
	}

	// A truck bought here counts as unlocked once the screen closes
	void OnDisable()
	{
		VehicleManager.Instance.LoadPrevBikes();
	}

	public void UpdateScreen()
	{
		VehicleManager.Instance.LoadPrevBikes();
		MoneyLabel.text = "$" + VehicleManager.Instance.Money;

		for (int i = 0; i < VehicleLabels.Count; i++)
		{
			VehicleLabels[i].text = VehicleManager.Instance.CanUseVehicle(i) ? "Owned" : "$" + VehicleManager.Instance.MoneyNeededVehicle(i);
		}
	}
}
