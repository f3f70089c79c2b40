/*
 * Each frame, moves the minimap camera over the active vehicle's first-person camera while keeping
 * its own height, and points it straight down, turned to match the main camera's heading.
 */
using UnityEngine;

public class MinimapCamera : MonoBehaviour
{
	void Start ()
	{

	}

    void Update()
    {
        this.transform.position = new Vector3(VehicleManager.Instance.GetActiveVehicle().Camera1stPersonTransform.position.x, this.transform.position.y, VehicleManager.Instance.GetActiveVehicle().Camera1stPersonTransform.position.z);
        this.transform.rotation = Quaternion.Euler(90f, CameraManager.Instance.MainCamera.transform.rotation.eulerAngles.y, 0);
    }
}
