/*
 * Controls one truck. Awake caches its physics and vehicle components, Start resets it, and Update
 * applies player input only when VehicleManager reports this truck as active, wrapping it to the
 * opposite side once it passes the map edge. The trailer hitch is a ConfigurableJoint whose break
 * force MarkUnbreakableTrailer sets to infinity for a count of physics steps; FixedUpdate counts
 * that down and then restores a value chosen by vehicle id. OnJointBreak checks for that infinite
 * value to decide whether to rebuild the joint or let the trailer break. Touching a Trailer-tagged
 * trigger selects that trailer and shows the mission offer.
 */
using UnityEngine;

public class VehicleHandler : MonoBehaviour
{
	public Rigidbody SelfRigidbody { get; set; }
	public EVP.VehicleController SelfVehicleController { get; set; }
	public EVP.VehicleDamage SelfVehicleDamage { get; set; }
	public WaterCollisionHandler SelfWaterCollisionHandler { get; set; }
	public EVP.VehicleAudio SelfVehicleAudio { get; set; }
	public EVP.VehicleTireEffects SelfVehicleTireEffects { get; set; }
	public float CurrentSpeed { get; private set; }
	public ConfigurableJoint SelfJoint { get; set; }
	private Vector3 SpawnPosition;
	private Quaternion SpawnRotation;
	public GameObject LinkedTrailer;
	/// <summary>
	/// Physics steps left before the hitch's break force is restored. It is only read while
	/// IsTrailerUnbreakable is set.
	/// </summary>
	private int FixedUpdatesUntilBreakable = 0;
	public float MapSize = 4496f;

	// Component Cache
	private void Awake()
	{
		SelfRigidbody = GetComponent<Rigidbody>();
		SelfVehicleController = GetComponent<EVP.VehicleController>();
		SelfVehicleDamage = GetComponent<EVP.VehicleDamage>();
		SelfWaterCollisionHandler = GetComponent<WaterCollisionHandler>();
		SelfVehicleAudio = GetComponent<EVP.VehicleAudio>();
		SelfVehicleTireEffects = GetComponent<EVP.VehicleTireEffects>();
		SelfJoint = GetComponent<ConfigurableJoint>();
	}

	private void Start()
	{
		ResetVehicle();
	}

	private void Update()
	{
		// Only the active truck takes the player's input: forward drives in the chosen gear, backward brakes.
		if(VehicleManager.Instance.GetActiveVehicle().CarScript != this || SelfVehicleController == null)
		{
			return;
		}

		InputManager Controls = InputManager.Instance;
		float Forward = Mathf.Clamp(Controls.GetAxis("Vertical_TouchInput") + Controls.GetAxis("Vertical"), -1f, 1f);
		// When Gear is false the throttle sign flips, so pushing forward drives in reverse. With
		// the engine off no throttle is applied, but braking still works.
		SelfVehicleController.throttleInput = VehicleManager.Instance.IsEngineOn ? Mathf.Max(Forward, 0f) * (VehicleManager.Instance.Gear ? 1f : -1f) : 0f;
		SelfVehicleController.brakeInput = Mathf.Max(-Forward, 0f);
		// Steering also adds the Acceleration axis, then clamps the sum to -1..1.
		SelfVehicleController.steerInput = Mathf.Clamp(Controls.GetAxis("Horizontal_TouchInput") + Controls.GetAxis("Horizontal") + Controls.GetAxis("Acceleration"), -1f, 1f);

		// Past the map's edge the truck comes back in on the other side.
		Vector3 FromCentre = transform.position - GameManager.Instance.MapObjects[GameManager.Instance.ActiveMapID].transform.position;
		// For example, with MapSize 4496 the limit is 2248, so a truck 2300 from the map centre on
		// x is shifted by -4496 on x. Only one axis wraps per frame, and x is checked first.
		if(Mathf.Abs(FromCentre.x) > MapSize / 2f)
		{
			GameManager.Instance.SeamlessTeleport(new Vector3(-Mathf.Sign(FromCentre.x) * MapSize, 0f, 0f));
		}
		else if(Mathf.Abs(FromCentre.z) > MapSize / 2f)
		{
			GameManager.Instance.SeamlessTeleport(new Vector3(0f, 0f, -Mathf.Sign(FromCentre.z) * MapSize));
		}
	}

	public bool IsTrailerUnbreakable { get; set; }
	/// <summary>
	/// Has no effect when there is no joint.
	/// </summary>
	public void MarkUnbreakableTrailer(int FixedUpdates)
	{
		if(SelfJoint != null)
		{
			IsTrailerUnbreakable = true;
			FixedUpdatesUntilBreakable = FixedUpdates;
			SelfJoint.breakForce = Mathf.Infinity;
		}
	}

	private void FixedUpdate()
	{
		if(SelfJoint != null && IsTrailerUnbreakable)
		{
			// When the count reaches zero the break force is set for ids 0 to 5. For any other id
			// it keeps its current value, while the flag is still cleared.
			FixedUpdatesUntilBreakable = FixedUpdatesUntilBreakable - 1;
			if(FixedUpdatesUntilBreakable <= 0)
			{
				switch(VehicleManager.Instance.ActiveVehicleId)
				{
					case 0:
						SelfJoint.breakForce = 500000f;
						break;

					case 1:
						SelfJoint.breakForce = 500000f;
						break;

					case 2:
						SelfJoint.breakForce = 500000f;
						break;

					case 3:
						SelfJoint.breakForce = 500000f;
						break;

					case 4:
						SelfJoint.breakForce = 750000f;
						break;

					case 5:
						SelfJoint.breakForce = 750000f;
						break;
				}
				FixedUpdatesUntilBreakable = 0;
				IsTrailerUnbreakable = false;
			}
		}
	}

	public void OnCollisionEnter(Collision CollisionData)
    {
		// Contact with an AI-tagged collider makes the hitch unbreakable for the next 5 physics
		// steps.
		if(CollisionData.collider.CompareTag("AI"))
		{
			MarkUnbreakableTrailer(5);
		}
		
		string ContactedLayer = LayerMask.LayerToName(CollisionData.gameObject.layer);

		if(MissionManager.Instance.CurrentMission != null)
		{
			if(CollisionData.relativeVelocity.magnitude > 15)
			{
	            if(ContactedLayer == "Buildings" || ContactedLayer == "Trees" || ContactedLayer == "AIVehicles")
	            {
					MissionManager.Instance.AddPenalty();
					print(CollisionData.relativeVelocity.magnitude);
				}
			}
		}
	}

	public void OnJointBreak(float breakForce)
	{
		if(LinkedTrailer != null)
		{
			// An infinite break force, the state MarkUnbreakableTrailer sets, sends control to
			// RebuildJoint instead of breaking the trailer. Otherwise the trailer is told about
			// the break and the linked object is destroyed, and a zero force also removes the
			// joint component here.
			if(SelfJoint != null && SelfJoint.breakForce != Mathf.Infinity)
			{
				if(breakForce == 0)
				{
					Destroy(GetComponent<ConfigurableJoint>());
				}
				LinkedTrailer.GetComponent<TrailerController>().OnTrailerBreak(breakForce);
				DestroyTrailer();
			}
			else
			{
				VehicleManager.Instance.RebuildJoint(null, true);
			}
		}
	}

	public void DestroyTrailer()
	{
		if(LinkedTrailer != null)
		{
			Destroy(LinkedTrailer);
		}
	}

	public void FlipVehicle()
	{
		if(SelfRigidbody != null)
		{
			SelfRigidbody.velocity = Vector3.zero;
			SelfRigidbody.angularVelocity = Vector3.zero;
		}

		// Keeps only the yaw, mapped to -180..180, so the truck stands upright while facing its
		// previous heading.
		float FixedRotationY = GetFixedDegrees(transform.rotation.eulerAngles.y);

		transform.rotation = Quaternion.Euler(new Vector3(0f, FixedRotationY, 0f));
	}

	public void ResetVehicle()
	{
		if(SelfRigidbody != null)
		{
			SelfRigidbody.velocity = Vector3.zero;
			SelfRigidbody.angularVelocity = Vector3.zero;
		}

		RepairVehicle();
	}

	public void RepairVehicle()
	{
		if(SelfVehicleDamage != null)
		{
			SelfVehicleDamage.Repair();
		}
	}

	public float GetSpeed()
	{
		if(SelfVehicleController != null)
		{
			return SelfVehicleController.speed;
		}
		return 0f;
	}

	public float GetRollDegrees()
	{
		if(SelfRigidbody != null)
		{
			return GetFixedDegrees(SelfRigidbody.transform.localEulerAngles.z);
		}
		return 0f;
	}

	public float GetPitchDegrees()
	{
		if(SelfRigidbody != null)
		{
			return GetFixedDegrees(SelfRigidbody.transform.localEulerAngles.x);
		}
		return 0f;
	}

	/// <summary>
	/// Wraps any angle into -180..180. For example, 270 gives -90 and -370 gives -10. 720 gives 0,
	/// because the loop stops at exactly 360 and the final step subtracts 360.
	/// </summary>
	public float GetFixedDegrees(float Angle)
	{
		while(Angle < 0f)
		{
			Angle += 360f;
		}
		while(Angle > 360f)
		{
			Angle -= 360f;
		}
		if(Angle > 180f)
		{
			Angle -= 360f;
		}

		return Angle;
	}

	public void SetLinkedTrailer(GameObject newLinkedTrailer)
	{
		// A null argument is ignored, so the previously linked trailer stays set.
		if(newLinkedTrailer != null)
		{
			LinkedTrailer = newLinkedTrailer;
		}
	}

	private void OnTriggerEnter(Collider other) 
    {
        // The trigger object needs TrailerController and MissionHandler components. Leaving the
        // trigger clears the selection and hides the dialog under the same condition.
        if(other.CompareTag("Trailer") && MissionManager.Instance.CanTakeMission)
        {
			VehicleManager.Instance.SetTrailer(other.gameObject.GetComponent<TrailerController>());
			MissionManager.Instance.ShowMissionTakeDialog(other.gameObject.GetComponent<MissionHandler>(), true);
        }
    }

    private void OnTriggerExit(Collider other) 
    {
        if(other.CompareTag("Trailer") && MissionManager.Instance.CanTakeMission)
        {
			VehicleManager.Instance.SetTrailer(null);
			MissionManager.Instance.ShowMissionTakeDialog(null, false);
        }
    }
}
