/*
 * Serializable per-vehicle record that groups a vehicle's scene objects, trailer link, cameras,
 * purchase price and siren type.
 */
using UnityEngine;

[System.Serializable]
public class VehicleData
{
	public bool IsUnlocked { get; set; }
	public string BikeName;
	public GameObject Container;
	public GameObject TrailerContainer;
	public TrailerController TrailerControl;
	public VehicleHandler CarScript;
	public SirenHandler Siren;
	public Rigidbody SelfRigidbody;
	public Transform Camera3rdPersonTransform;
	public Transform Camera1stPersonTransform;
	public int MoneyNeedToBuy;
	public VehicleManager.SirenTypes ActiveSirenType;
}
