/*
 * Runs a towed trailer's physics state, its moving special parts and its cargo. Awake records the
 * rigidbody's starting mass and drag so ResetTrailer can restore them after OnTrailerBreak moves
 * the trailer to another layer with fixed mass and drag values. IsTrailerBroken links the two and
 * also stops FixedUpdate from recording velocities. Update eases SpecialProgress between 0 and 1
 * toward WantSpecialOpen at a rate picked by the active vehicle id, and UpdateSpecialTransform
 * turns that progress into angles for SpecialParts. Cargo comes from groups of item spawners,
 * which are cleared before each spawn and whenever the component is disabled.
 */
using UnityEngine;
using System.Collections.Generic;
using EVP;

public class TrailerController : MonoBehaviour
{
	public Rigidbody SelfRigidbody { get; set; }
	public bool IsTrailerBroken { get; set; }
	/// <summary>
	/// Target state of the special parts: Update moves SpecialProgress toward 1 while this is true
	/// and toward 0 while it is false.
	/// </summary>
	private bool WantSpecialOpen = false;
	/// <summary>
	/// Open fraction of the special parts, clamped to 0..1 in Update and used as the Lerp factor in
	/// UpdateSpecialTransform.
	/// </summary>
	private float SpecialProgress = 0f;
	private float OriginalMass;
	private float OriginalDrag;
	private float OriginalAngularDrag;
	/// <summary>
	/// Set when this component starts HydraulicSound, so Play and Stop each run once per movement
	/// rather than every frame.
	/// </summary>
	private bool IsHydraulicPlaying = false;
	public AudioSource HydraulicSound;
	public AudioSource TrailerSnapSound;
	public AudioSource TrailerRepairSound;
	public Wheel[] wheels = new Wheel[0];
	private WheelData[] wheelData = new WheelData[0];
	public List<Transform> SpecialParts = new List<Transform>();
	public List<ItemSpawnerGroups> ItemSpawnerGroups = new List<ItemSpawnerGroups>();
	public Transform CustomCenterOfMass;
	private float InitialVehicleForce = 0f;
	private float InitialVehicleMaxSpeed = 0f;
	/// <summary>
	/// Motion from the latest physics step before a break, which RestoreLastVelocities writes back.
	/// </summary>
	private Vector3 LastVelocity;
	private Vector3 LastAngularVelocity;

	#region Main Functions

	/// <summary>
	/// Editor helper that rebuilds each group's list from every direct child of its first spawner's
	/// parent that carries a RandomItemSpawner, so assigning one spawner is enough to fill a group.
	/// A group with no spawners logs an error and keeps its empty list.
	/// </summary>
	[ContextMenu("Auto Complete Item Spawners")]
	public void AutoCompleteItemSpawners()
	{
		for(int i = 0; i < ItemSpawnerGroups.Count; i++)
		{
			List<RandomItemSpawner> NewItemSpawnerList = new List<RandomItemSpawner>();
			if(ItemSpawnerGroups[i].ItemSpawners.Count > 0)
			{
				Transform SpawnerParent = ItemSpawnerGroups[i].ItemSpawners[0].transform.parent;
				int ChildCount = SpawnerParent.childCount;
				for(int a = 0; a < ChildCount; a++)
				{
					RandomItemSpawner ItemSpawnerScript = SpawnerParent.GetChild(a).GetComponent<RandomItemSpawner>();
					if(ItemSpawnerScript != null)
					{
						NewItemSpawnerList.Add(ItemSpawnerScript);
					}
				}
				ItemSpawnerGroups[i].ItemSpawners = NewItemSpawnerList;
			}
			else
			{
				Debug.LogError("Group " + i + " must have atleast 1 item spawner for auto completion to work!");
			}
		}
	}
	
	/// <summary>
	/// Needs a Rigidbody on this object. The values recorded here are what ResetTrailer puts back
	/// after a break.
	/// </summary>
	private void Awake()
	{
		SelfRigidbody = GetComponent<Rigidbody>();
		OriginalMass = SelfRigidbody.mass;
		OriginalDrag = SelfRigidbody.drag;
		OriginalAngularDrag = SelfRigidbody.angularDrag;
	}

	private void OnEnable ()
	{
		// Without wheels the component turns itself off, so Update and FixedUpdate never run.
		if(wheels.Length == 0)
		{
			Debug.LogWarning("No trailer wheels have been defined!");
			enabled = false;
			return;
		}

		// init wheel data
		wheelData = new WheelData[wheels.Length];
		for(int i=0; i<wheelData.Length; ++i)
		{
			EVP.Wheel w = wheels[i];
			EVP.WheelData wd = new EVP.WheelData();
			
			// check wheel collider
			if(w.wheelCollider == null)
			{
				// A missing collider stops setup at this wheel and disables the component, so
				// later entries of wheelData stay unset.
				Debug.LogError("A WheelCollider is missing in the list of wheels for this trailer: " + this.gameObject.name);
				enabled = false;
				return;
			}
			
			// check caliper hierarchy
			if(w.caliperTransform != null && w.wheelTransform != null)
			{
				if(w.caliperTransform.IsChildOf(w.wheelTransform))
				{
					Debug.LogWarning (this.ToString()+": caliper ("+w.caliperTransform.name+") should not be a child of the wheel");
				}
			}
			
			// init
			wd.isWheelChildOfCaliper = (w.caliperTransform != null && w.wheelTransform != null && w.wheelTransform.IsChildOf(w.caliperTransform));
			wd.collider = w.wheelCollider;
			wd.transform = w.wheelCollider.transform;
			wd.wheel = w;

			wheelData[i] = wd;
		}
		
		if(CustomCenterOfMass != null)
		{
			// The rigidbody reads centerOfMass in the trailer's local space, so localPosition
			// matches only when CustomCenterOfMass is a direct child of the trailer.
			SelfRigidbody.centerOfMass = CustomCenterOfMass.localPosition;
		}
	}

	private void OnDisable()
	{
		CleanupTrailerItems();
	}

	private void Update()
	{
		// Ids other than 0 to 3 keep a rate of 1 per second. For example, id 0 gives 0.25, so at
		// 0.02 s per frame progress grows by 0.005 per frame and a full open takes 4 seconds.
		float SpecialMultiplier = 1f;

		switch(VehicleManager.Instance.ActiveVehicleId)
		{
			case 0:
				SpecialMultiplier = 0.25f;
				break;
				
			case 1:
				SpecialMultiplier = 0.75f;
				break;

			case 2:
				SpecialMultiplier = 0.5f;
				break;

			case 3:
				SpecialMultiplier = 0.75f;
				break;
		}

		if(WantSpecialOpen && SpecialProgress < 1f)
		{
			// Clamping at 1 keeps the Lerp in UpdateSpecialTransform from going past the open
			// angle.
			SpecialProgress = (SpecialProgress + Time.deltaTime * SpecialMultiplier) >= 1f ? 1f : SpecialProgress + Time.deltaTime * SpecialMultiplier;
			if(!IsHydraulicPlaying)
			{
				IsHydraulicPlaying = true;
				HydraulicSound.Play();
			}
			// The pitch is raised while opening and lowered to 0.9 while closing, so the two
			// directions sound different.
			HydraulicSound.pitch = 1.1f;

			UpdateSpecialTransform();
		}
		else if(!WantSpecialOpen && SpecialProgress > 0f)
		{
			SpecialProgress = (SpecialProgress - Time.deltaTime * SpecialMultiplier) <= 0f ? 0f : SpecialProgress - Time.deltaTime * SpecialMultiplier;
			if(!IsHydraulicPlaying)
			{
				IsHydraulicPlaying = true;
				HydraulicSound.Play();
			}
			HydraulicSound.pitch = 0.9f;

			UpdateSpecialTransform();
		}
		else if(IsHydraulicPlaying)
		{
			// Reached only once progress has settled at its target, so the sound is stopped a
			// single time.
			IsHydraulicPlaying = false;
			HydraulicSound.Stop();
		}
	}

	private void FixedUpdate()
	{
		// Recording stops once the trailer is broken, so the stored values stay those from just
		// before the break.
		if(SelfRigidbody != null && !IsTrailerBroken)
		{
			LastVelocity = SelfRigidbody.velocity;
			LastAngularVelocity = SelfRigidbody.angularVelocity;
		}
	}

	public void RestoreLastVelocities()
	{
		if(SelfRigidbody != null)
		{
			SelfRigidbody.velocity = LastVelocity;
			SelfRigidbody.angularVelocity = LastAngularVelocity;
		}
	}

	/// <summary>
	/// Reverses OnTrailerBreak by returning to the Bike layer with the mass and drag recorded in
	/// Awake. The repair sound plays only when PlayerCalled is true.
	/// </summary>
	public void ResetTrailer(bool PlayerCalled = false)
	{
		SetLayerRecursively(gameObject, LayerMask.NameToLayer("Bike"));
		SelfRigidbody.mass = OriginalMass;
		SelfRigidbody.drag = OriginalDrag;
		SelfRigidbody.angularDrag = OriginalAngularDrag;
		IsTrailerBroken = false;
		if(PlayerCalled)
		{
			TrailerRepairSound.Play();
		}
	}

	public void CleanupTrailerItems()
	{
		for(int i = 0; i < ItemSpawnerGroups.Count; i++)
		{
			for(int j = 0; j < ItemSpawnerGroups[i].ItemSpawners.Count; j++)
			{
				ItemSpawnerGroups[i].ItemSpawners[j].CleanupItems();
			}
		}
	}

	/// <summary>
	/// Clears every group first, then fills only the chosen group, passing each spawner the
	/// trailer's current velocities so the cargo starts out moving with it. The id must be a valid
	/// index into ItemSpawnerGroups.
	/// </summary>
	public void SpawnTrailerItems(int ItemSpawnerGroupId)
	{
		CleanupTrailerItems();
		
		Vector3 AngularVelocity = SelfRigidbody.angularVelocity;
		Vector3 LinearVelocity = SelfRigidbody.velocity;
		
		foreach(RandomItemSpawner SpawnerScript in ItemSpawnerGroups[ItemSpawnerGroupId].ItemSpawners)
		{
			SpawnerScript.SpawnItems(LinearVelocity, AngularVelocity);
		}
	}

	/// <summary>
	/// Moves the trailer and all its children to the AIVehicles layer. VehicleHandler passes the
	/// joint's break force through unchanged: zero leaves the mission running, and any other value
	/// aborts it.
	/// </summary>
	public void OnTrailerBreak(float breakForce)
	{
		SetLayerRecursively(gameObject, LayerMask.NameToLayer("AIVehicles"));
		SelfRigidbody.mass = 100f;
		SelfRigidbody.drag = 2f;
		SelfRigidbody.angularDrag = 5f;
		IsTrailerBroken = true;
		TrailerSnapSound.Play();
		if(breakForce != 0f)
		{
			MissionManager.Instance.AbortMission(true);
		}

		if(!GameManager.Instance.HasTrailerBeenBroke)
		{
			GameManager.Instance.HasTrailerBeenBroke = true;
		}
	}

	private void SetLayerRecursively(GameObject obj, int layer)
	{
		if (obj == null) return;
		obj.layer = layer;
		
		foreach(Transform ChildTransform in obj.transform)
		{
			SetLayerRecursively(ChildTransform.gameObject, layer);
		}
	}

	/// <summary>
	/// Each vehicle id drives its own parts and X-angle range, and id 2 needs two entries in
	/// SpecialParts. For example, id 0 at progress 0.5 gives Lerp(-90, 12, 0.5) = -39 degrees.
	/// Other ids leave the parts unchanged.
	/// </summary>
	private void UpdateSpecialTransform()
	{
		switch(VehicleManager.Instance.ActiveVehicleId)
		{
			case 0:
				SpecialParts[0].localEulerAngles = new Vector3(Mathf.Lerp(-90f, 12f, SpecialProgress), 180, 180);
				break;

			case 1:
				SpecialParts[0].localEulerAngles = new Vector3(Mathf.Lerp(-70f, -47.5f, SpecialProgress), 180, 0);
				break;

			case 2:
				SpecialParts[0].localEulerAngles = new Vector3(Mathf.Lerp(-90f, -79.5f, SpecialProgress), 180, 180);
				SpecialParts[1].localEulerAngles = new Vector3(Mathf.Lerp(-90f, -45f, SpecialProgress), 0, 0);
				break;

			case 3:
				SpecialParts[0].localEulerAngles = new Vector3(Mathf.Lerp(-75f, 30f, SpecialProgress), 180, 180);
				break;
		}
	}
	
	private void UpdateTransform (WheelData wd)
	{

	}

	private void OnCollisionEnter(Collision collision)
	{
		// Adds a mission penalty only when a mission is running, the relative speed is above 15
		// and the other object is on the Buildings, Trees or AIVehicles layer.
		string ContactedLayer = LayerMask.LayerToName(collision.gameObject.layer);
		
		if(MissionManager.Instance.CurrentMission != null)
		{
			if(collision.relativeVelocity.magnitude > 15)
			{
	            if(ContactedLayer == "Buildings" || ContactedLayer == "Trees" || ContactedLayer == "AIVehicles")
	            {
					MissionManager.Instance.AddPenalty();
					print(collision.relativeVelocity.magnitude);
				}
			}
		}
	}

	#endregion
}
