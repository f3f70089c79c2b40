/*
 * Keeps a list of minimap markers keyed by global IDs and, every frame, places each active
 * marker's sprite relative to the active vehicle. Marker handlers register through
 * SetMinimapObject, which reuses an entry with the same ID or clones the template as a child. They
 * unregister through RemoveMinimapObject, which only hides the entry. Update turns each world
 * offset into a scaled flat position, optionally rotated by the main camera's yaw, and pins
 * markers beyond RadarRange to the radar edge with a distance-based size. ZoomIn and ZoomOut
 * change the shared scale factor in 0.5 steps.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-marker record; MinimapObjectActive decides whether Update positions and shows the sprite.
/// Color is not set by the constructor and is filled in by the manager right after creation.
/// </summary>
public class StoredMinimapObjectData
{
	public int MinimapObjectID;
	public MinimapObjectHandler MinimapObjectHandler;
	public GameObject MinimapObject;
	public Color Color;
	public bool MinimapObjectActive;
    public MinimapObjectHandler.MinimapObjectType ObjectType;

    public StoredMinimapObjectData(int MinimapObjectID, MinimapObjectHandler MinimapObjectHandler, GameObject MinimapObject, MinimapObjectHandler.MinimapObjectType MinimapObjectType)
    {
        this.MinimapObjectID = MinimapObjectID;
        this.MinimapObjectHandler = MinimapObjectHandler;
        this.MinimapObject = MinimapObject;
        this.MinimapObjectActive = true;
        this.ObjectType = MinimapObjectType;
    }
}

public class MinimapManager:MonoBehaviour
{
	/// <summary>
	/// Set in Awake; marker handlers reach the manager only through this, so it must exist before
	/// any of them is enabled.
	/// </summary>
	public static MinimapManager Instance;
	
	public List<StoredMinimapObjectData> MinimapData = new List<StoredMinimapObjectData>();

	public GameObject MinimapObjectTemplate;
	public Color StartMissionPointColor;
    public Color FinishMissionPointColor;
    public Color GasStationColor;
    public Color MotelColor;
    public Color WeightInColor;
    public bool DoRotate = false;
    public UISprite RadarPlayer;
    public UISprite RadarInner;

	/// <summary>
	/// World distance beyond which markers stop moving outward and sit on the radar edge.
	/// </summary>
	private float RadarRange = 220f;
    /// <summary>
    /// Multiplies both marker offsets and sprite sizes; kept between 0.5 and 1.5 by ZoomIn and
    /// ZoomOut.
    /// </summary>
    private float ZoomLevel = 0.5f;

    /// <summary>
    /// When true, markers beyond RadarRange shrink with distance; MissionManager turns it off
    /// during a mission so far markers keep their size.
    /// </summary>
    public bool ScaleNeed = true;
	
	void Awake()
	{
		Instance = this;
	}
    
	/// <summary>
	/// Takes a global ID and returns the list index of its entry, or -1 if there is none.
	/// </summary>
	public int GetMinimapDataIndex(int MinimapObjectID)
	{
		for(int i = 0; i<MinimapData.Count; i++)
		{
			if(MinimapData[i].MinimapObjectID == MinimapObjectID)
			{
				return i;
			}
		}
		return -1;
	}
    
	public void SetMinimapObject(int MinimapObjectID, MinimapObjectHandler MinimapObjectHandler, MinimapObjectHandler.MinimapObjectType MinimapObjectType)
	{
		int index = GetMinimapDataIndex(MinimapObjectID);
        // The start point color is used for any type not matched below.
        Color color = StartMissionPointColor;
		switch(MinimapObjectType)
		{
		    case MinimapObjectHandler.MinimapObjectType.SpawnPoint:
		    color = StartMissionPointColor;
		        break;
		    case MinimapObjectHandler.MinimapObjectType.FinishPoint:
                color = FinishMissionPointColor;
		        break;
		    case MinimapObjectHandler.MinimapObjectType.GasStation:
                color = GasStationColor;
		        break;
		    case MinimapObjectHandler.MinimapObjectType.Motel:
                color = MotelColor;
                break;
            case MinimapObjectHandler.MinimapObjectType.WeightIn:
                color = WeightInColor;
                break;
            default:
		        break;
		}

        // An existing ID is reused: it is reactivated and its color and type refreshed, but the
        // stored handler and GameObject are kept.
        if (index >= 0)
		{
			MinimapData[index].MinimapObjectActive = true;
			MinimapData[index].MinimapObject.SetActive(true);
		    MinimapData[index].Color = color;
		    MinimapData[index].ObjectType = MinimapObjectType;
        }
		else
		{
			// A new ID gets a clone of the template under this object; the lookup after Add finds
			// the entry just appended, since the ID was absent before.
			GameObject MinimapObject = NGUITools.AddChild(this.gameObject, MinimapObjectTemplate);
			MinimapData.Add(new StoredMinimapObjectData(MinimapObjectID, MinimapObjectHandler, MinimapObject, MinimapObjectType));
			index = GetMinimapDataIndex(MinimapObjectID);
            MinimapData[index].Color = color;
        }
	}
    
	/// <summary>
	/// Hides the marker but keeps its entry, so a later SetMinimapObject with the same ID reuses
	/// the same GameObject. Unknown IDs are ignored.
	/// </summary>
	public void RemoveMinimapObject(int MinimapObjectID)
	{
		int index = GetMinimapDataIndex(MinimapObjectID);
		if(index >= 0)
		{
            SetMinimapObjectStateAtPos(false, index);
			MinimapData[index].MinimapObjectActive = false;
		}
	}
    
	/// <summary>
	/// Each entry is hidden before the list is emptied; the GameObjects are not destroyed here, and
	/// later registrations create new ones.
	/// </summary>
	public void ClearMinimapObjects()
	{
        for (int i=0; i<MinimapData.Count; i++) {
			RemoveMinimapObject(MinimapData[i].MinimapObjectID);
		}
		MinimapData.Clear();
	}
    
	private void SetMinimapObjectState(bool Active, int ID)
	{
		SetMinimapObjectStateAtPos(Active, GetMinimapDataIndex(ID));
	}
    
	private void SetMinimapObjectStateAtPos(bool Active, int Index)
	{
		// Only the upper bound is checked; an entry whose GameObject is missing still has its flag
		// updated.
		if(MinimapData.Count > Index)
		{
			if(MinimapData[Index].MinimapObject != null)
			{
				MinimapData[Index].MinimapObject.SetActive(Active);
			}
			MinimapData[Index].MinimapObjectActive = Active;
		}
	}

	void Update()
	{
		// Needs an active vehicle and a main camera on every frame.
		Vector3 PlayerPosition = VehicleManager.Instance.GetActiveVehicle().Container.transform.position;
	    Quaternion camRot = CameraManager.Instance.MainCamera.transform.rotation;
        // Sine and cosine of the camera yaw, computed once per frame; they stay 0 when DoRotate is
        // off and are then unused.
        float rotInSin = 0f, rotInCos = 0f;
	    if (DoRotate)
	    {
	        rotInSin = Mathf.Sin(camRot.eulerAngles.y * Mathf.Deg2Rad);
	        rotInCos = Mathf.Cos(camRot.eulerAngles.y * Mathf.Deg2Rad);
	    }
        
		for(int i = 0; i<MinimapData.Count; i++)
		{
			if(MinimapData[i].MinimapObjectActive)
			{
				float dist = Vector3.Distance(PlayerPosition, MinimapData[i].MinimapObjectHandler.transform.position);
				// Reactivates the marker's GameObject on each frame its entry is active.
				SetMinimapObjectStateAtPos(true, i);
				// Distance and direction are 3D, so height counts toward dist but only the x and z
				// parts of the unit direction are kept: a marker 100 units away and 60 above gives
				// a flat offset of 80 × ZoomLevel, not 100 × ZoomLevel.
				Vector3 Direction = (MinimapData[i].MinimapObjectHandler.transform.position - PlayerPosition).normalized;
			    if (dist <= RadarRange)
			    {
			        // Inside range the offset is world distance times ZoomLevel: at zoom 0.5 a
			        // marker 100 units away on level ground sits 50 units from the center.
			        Vector2 finDir = new Vector2((Direction*(dist*ZoomLevel)).x, (Direction*(dist*ZoomLevel)).z);
                    if (DoRotate)
                    {
                        // Standard 2D rotation by the camera yaw; the old x and y are saved first
                        // because both new values need them.
                        float x = finDir.x, y = finDir.y;
                        finDir.x = rotInCos * x - rotInSin * y;
                        finDir.y = rotInSin * x + rotInCos * y;
                    }
			        MinimapData[i].MinimapObject.transform.localPosition = finDir;
                    UISprite spriteHandler = MinimapData[i].MinimapObject.GetComponent<UISprite>();
			        // Motel has no case, so its sprite keeps its current name.
			        switch (MinimapData[i].ObjectType)
			        {
			            case MinimapObjectHandler.MinimapObjectType.SpawnPoint:
			                spriteHandler.spriteName = "TruckDepoDot";
			                break;
			            case MinimapObjectHandler.MinimapObjectType.FinishPoint:
			                spriteHandler.spriteName = "TruckDepoDot";
			                break;
			            case MinimapObjectHandler.MinimapObjectType.GasStation:
			                spriteHandler.spriteName = "GasStationDot";
			                break;
                        case MinimapObjectHandler.MinimapObjectType.WeightIn:
                            spriteHandler.spriteName = "WeightInDot";
                            break;
                    }
                    spriteHandler.depth = 3;
			        // Size is 60 × ZoomLevel rounded: 30 at zoom 0.5, 60 at 1, 90 at 1.5. Size and
			        // color are written only when they differ.
			        if (spriteHandler.width != Mathf.RoundToInt(60f*ZoomLevel))
			        {
                        spriteHandler.width = Mathf.RoundToInt(60f*ZoomLevel);
                        spriteHandler.height = Mathf.RoundToInt(60f * ZoomLevel);
                    }
			        if (spriteHandler.color != MinimapData[i].Color)
			        {
			            spriteHandler.color = MinimapData[i].Color;
			        }
			        spriteHandler.alpha = 1f;
                }
			    else
			    {
			        // Outside range the marker is pinned at RadarRange × ZoomLevel along the flat
			        // direction, e.g. 110 units at zoom 0.5. The Vector2 converts to a Vector3
			        // with z 0.
			        Vector3 finDir = new Vector2((Direction*(RadarRange*ZoomLevel)).x, (Direction*(RadarRange*ZoomLevel)).z);
			        if (DoRotate)
			        {
			            float x = finDir.x, y = finDir.y;
			            finDir.x = rotInCos*x - rotInSin*y;
			            finDir.y = rotInSin*x + rotInCos*y;
			        }
			        MinimapData[i].MinimapObject.transform.localPosition = finDir;
			        UISprite spriteHandler = MinimapData[i].MinimapObject.GetComponent<UISprite>();
			        switch (MinimapData[i].ObjectType)
			        {
			            case MinimapObjectHandler.MinimapObjectType.SpawnPoint:
			                spriteHandler.spriteName = "TruckDepoDot";
			                break;
			            case MinimapObjectHandler.MinimapObjectType.FinishPoint:
			                spriteHandler.spriteName = "TruckDepoDot";
			                break;
			            case MinimapObjectHandler.MinimapObjectType.GasStation:
			                spriteHandler.spriteName = "GasStationDot";
			                break;
			            case MinimapObjectHandler.MinimapObjectType.WeightIn:
			                spriteHandler.spriteName = "WeightInDot";
			                break;
                    }
                    // The ratio is 1 at distance 220, so the size matches the in-range size at the
                    // edge, falls linearly and reaches 0 at 1000 or beyond: at 500 it is 500/780 ≈
                    // 0.64, giving width round(60 × 0.64 × 0.5) = 19.
                    float ratio = 1f;
			        if (ScaleNeed)
			        {
                        ratio = (1000 - dist) < 0 ? 0 : ((1000 - dist)/780);
			        }

			        // Edge markers draw above in-range markers (depth 5 against 3).
			        spriteHandler.depth = 5;
			        spriteHandler.width = Mathf.RoundToInt(60f * ratio * ZoomLevel);
			        spriteHandler.height = Mathf.RoundToInt(60f * ratio * ZoomLevel);

			        spriteHandler.color = MinimapData[i].Color;
			        spriteHandler.alpha = 1f;
			    }
			}
		}
	}

    /// <summary>
    /// Raises ZoomLevel by 0.5 up to 1.5, spreading markers further from the center and enlarging
    /// them.
    /// </summary>
    public void ZoomOut()
    {
        if (ZoomLevel < 1.5f)
        {
            ZoomLevel += 0.5f;
        }
    }
    /// <summary>
    /// Lowers ZoomLevel by 0.5, down to 0.5.
    /// </summary>
    public void ZoomIn()
    {
        if (ZoomLevel > 0.5f)
        {
            ZoomLevel -= 0.5f;
        }
    }
}
