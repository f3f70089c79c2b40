/*
 * Registers its GameObject as a minimap marker of CurrentType while enabled and unregisters it
 * when disabled. The ID comes from MissionManager's lookup of this object in the list for its
 * type.
 */
using UnityEngine;

public class MinimapObjectHandler:MonoBehaviour
{
    public enum MinimapObjectType //Extend this enums if you need
    {
    	SpawnPoint,
        FinishPoint,
        GasStation,
        Motel,
        WeightIn
    }
	/// <summary>
	/// Holds whichever handler ran Awake last.
	/// </summary>
	public static MinimapObjectHandler Instance;
    public MinimapObjectType CurrentType = MinimapObjectType.SpawnPoint;

	void Awake()
	{
		Instance = this;
	}
	
    public void SetMinimapObject()
	{
		// The ID depends on the object's position in MissionManager's list for CurrentType, so the
		// object must be listed there to get its own ID.
		MinimapManager.Instance.SetMinimapObject(MissionManager.Instance.GetMinimapObjectID(this.gameObject, CurrentType), this, this.CurrentType);
	}
    
    public void RemoveMinimapObject()
	{
		MinimapManager.Instance.RemoveMinimapObject(MissionManager.Instance.GetMinimapObjectID(this.gameObject, CurrentType));
	}

	void OnEnable()
	{
		SetMinimapObject();
	}
    
	void OnDisable()
	{
		RemoveMinimapObject();
	}
}
