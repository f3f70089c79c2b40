/*
 * Central mission state, reached through Instance. Spawn points create trailers through
 * GenerateMissions. A trailer's handler becomes pending through ShowMissionTakeDialog and active
 * through StartMission, which shows its finish point and, when needed, the weigh stations. Trigger
 * zones set CanCheckWeight and CanCompleteMission. CompleteMission pays GetReward and AbortMission
 * drops the mission; both free the spawn point, regenerate trailers and restore depot markers.
 * Penalties lower RewardPercent during a mission, and GetMinimapObjectID maps marker objects to
 * the minimap's global IDs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MissionManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; trailer handlers add themselves to MissionTrailers through it in their own
    /// Awake, so this Awake has to run first.
    /// </summary>
    public static MissionManager Instance;
    public List<GameObject> TrailerList;
    public List<GameObject> MissionTrailers;
    
    public List<MissionSpawnPoint> MissionSpawnPoints;
    public List<GameObject> MissionParkPoints;
    public List<GameObject> MissionFinalPoints;
    public List<GameObject> DepotPoints;
    public List<GameObject> GasStationPoints;
    public List<GameObject> MotelPoints;
    public List<GameObject> WeightInPoints;

	public MissionHandler CurrentMission;
	
	public MissionHandler tempMissionHandler;
	
	public bool CanTakeMission;
	public bool CanCompleteMission;
    public bool CanCheckWeight;
    public bool IsMissionTake;
    public bool firstTime = true;

    public UILabel PopoutMessage;
    
    public GameObject WeightTask;
    public GameObject MissionDialog;
	private int RewardPercent = 100;  // reward +-
    private float LastPenaltyTime;

    void Awake()
	{
		Instance = this;
		CanTakeMission = true;
	}

	public void GenerateMissions()
    {
        // last and preLast hold the trailer types of the two preceding spawn points, so a new
        // trailer differs from both, in list order. They are updated for every point, including
        // points that keep their trailer.
        int last = -1;
        int preLast = -1;
        foreach (var sp in MissionSpawnPoints)
        {
            if (sp.trailer == null)
            {
                sp.gameObject.SetActive(true);
                sp.GenerateTrailer(last, preLast);
            }
            preLast = last;
            last = sp.trailerID;
        }
    }
    
	public MissionHandler GenerateMission(GameObject SpawnPoint)
	{
        return null;
	}
	
	/// <summary>
	/// Uses tempMissionHandler, so ShowMissionTakeDialog must have been called with a handler
	/// before this.
	/// </summary>
	public void StartMission()
	{
		VehicleManager.Instance.HitchingTrailer();
		MissionDialog.SetActive(false);
	    IsMissionTake = true;
		
		CanTakeMission = false;
		CurrentMission = tempMissionHandler;
        ShowDepotPoints(false);

		CurrentMission.FinishPoint.SetActive(true);

        if (CurrentMission.IsWeightCheckNeed == true)
	    {
            ShowWeightInPoints(true);
	        StartCoroutine(ShowMessageWithDelay(10f, "You need to check the weight of the trailer before complete mission!", 4f, 0.5f));
	        if (firstTime == true)
	        {
	            StartCoroutine(ShowMessageWithDelay(10f, "Look for weight icon on minimap!", 4f, 0.5f));
	            firstTime = false;
	        }
        }

        // Outside-range minimap markers keep full size during a mission.
        MinimapManager.Instance.ScaleNeed = false;
        // RewardPercent is the percentage of the reward kept. It resets to 100 here and is 0 between
        // missions.
        RewardPercent = 100;
        // Starts the penalty cooldown, so the first penalty can come only after 6 seconds.
        LastPenaltyTime = Time.time;
    }

    private void ShowWeightInPoints(bool Show = true)
    {
        foreach (var minimapPoint in WeightInPoints)
        {
            minimapPoint.SetActive(Show);
        }
    }

    public void ShowMissionParkPoints(bool Show = true)
    {
        foreach (var minimapPoint in MissionParkPoints)
        {
            minimapPoint.SetActive(Show);
        }
    }

    /// <summary>
    /// Also toggles the park points.
    /// </summary>
    public void ShowDepotPoints(bool Show = true)
    {
        foreach (var minimapPoint in DepotPoints)
        {
            minimapPoint.SetActive(Show);
        }
        ShowMissionParkPoints(Show);
    }
    
	public void HideFinishPoints()
	{
		foreach (var finishPoint in MissionFinalPoints)
		{
			finishPoint.SetActive(false);
		}
	}

    /// <summary>
    /// Index of sp in MissionSpawnPoints, or -1; MissionHandler uses it to choose the finish point.
    /// </summary>
    internal int GetSpawnPointID(MissionSpawnPoint sp)
    {
        for (int i = 0; i < MissionSpawnPoints.Count; i++)
        {
            if (MissionSpawnPoints[i] == sp)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Integer math rounds down to tens: Reward 700 at 95 percent gives 66500 / 100 = 665, then 665
    /// / 10 × 10 = 660. Returns 0 between missions, when RewardPercent is 0.
    /// </summary>
    public int GetReward()
    {
        return CurrentMission.Reward * RewardPercent / 100 / 10 * 10;
    }

	public void CompleteMission()
	{
		// The reward is paid before RewardPercent is reset to 0 below.
		VehicleManager.Instance.Money += GetReward();
        IngameMessageManager.Instance.ShowMessage("The delivery was complete!", 2f, 0.3f);
	    VehicleManager.Instance.UnlinkTrailer();
		CanTakeMission = true;
		IsMissionTake = false;
	    CanCompleteMission = false;
        CurrentMission.FinishPoint.SetActive(false);
        CurrentMission.SetNullTrailerOnSP();
        CurrentMission = null;
        ShowDepotPoints(true);
        GenerateMissions();
        ShowWeightInPoints(false);
        RewardPercent = 0;
        VehicleManager.Instance.CheckNewVehicleUnlocked();
        MinimapManager.Instance.ScaleNeed = true;
    }
    
	/// <summary>
	/// Does nothing without a current mission. StopAllCoroutines also cancels delayed weight hints
	/// still waiting from StartMission.
	/// </summary>
	public void AbortMission(bool ShowMessage = false)
	{
		if(CurrentMission != null)
        {
            StopCoroutine("ShowWeightMessage");
            if (ShowMessage)
			{
				IngameMessageManager.Instance.ShowMessage("The delivery was failed!", 2f, 0.1f);
			}
			// Unlinks only if the active vehicle still has a trailer attached.
			if(VehicleManager.Instance.GetActiveVehicle().CarScript.LinkedTrailer != null)
			{
				VehicleManager.Instance.UnlinkTrailer();
			}
			CanTakeMission = true;
			IsMissionTake = false;
			CurrentMission.FinishPoint.SetActive(false);
            CurrentMission.SetNullTrailerOnSP();
            CurrentMission = null;
			GenerateMissions();
            ShowDepotPoints(true);
            ShowWeightInPoints(false);
            RewardPercent = 0;
            StopAllCoroutines();
            MinimapManager.Instance.ScaleNeed = true;
		}
	}

	public void ShowMissionTakeDialog(MissionHandler missionHandler, bool state = true)
	{
	    if (missionHandler != null)
	    {
	         PopoutMessage.text = "Turn the engine off and press button to start mission.";
	    }
	    // Stored even when null; with state false the call just hides the dialog.
	    tempMissionHandler = missionHandler;
	    MissionDialog.SetActive(state);
	}
    
	public void ShowMissionCompleteDialog()
    {
	}
    
	public void HideMissionsDialogAndScreen()
    {
	}

	/// <summary>
	/// Maps a marker object to a global ID by laying the lists end to end: depots, finish points,
	/// gas stations, motels, weigh stations. With 3 depots, 4 finish points and 2 gas stations, gas
	/// station 1 gets 3 + 4 + 1 = 8. SpawnPoint markers are looked up in DepotPoints. Returns -1 if
	/// the object is not in its type's list. IDs shift if any earlier list changes length.
	/// </summary>
	public int GetMinimapObjectID(GameObject MinimapObject, MinimapObjectHandler.MinimapObjectType MinimapObjectType)
	{
        switch (MinimapObjectType)
	    {
            case MinimapObjectHandler.MinimapObjectType.SpawnPoint:
                for (int i = 0; i < DepotPoints.Count; i++)
                {
                    if (DepotPoints[i].gameObject == MinimapObject)
                    {
                        return i;
                    }
                }
                break;
            case MinimapObjectHandler.MinimapObjectType.FinishPoint:
                for (int i = 0; i < MissionFinalPoints.Count; i++)
                {
                    if (MissionFinalPoints[i] == MinimapObject)
                    {
                        return DepotPoints.Count + i;
                    }
                }
                break;
            case MinimapObjectHandler.MinimapObjectType.GasStation:
                for (int i = 0; i < GasStationPoints.Count; i++)
                {
                    if (GasStationPoints[i] == MinimapObject)
                    {
                        return DepotPoints.Count + MissionFinalPoints.Count + i;
                    }
                }
                break;
            case MinimapObjectHandler.MinimapObjectType.Motel:
                for (int i = 0; i < MotelPoints.Count; i++)
                {
                    if (MotelPoints[i] == MinimapObject)
                    {
                        return DepotPoints.Count + MissionFinalPoints.Count + GasStationPoints.Count + i;
                    }
                }
                break;
            case MinimapObjectHandler.MinimapObjectType.WeightIn:
                for (int i = 0; i < WeightInPoints.Count; i++)
                {
                    if (WeightInPoints[i] == MinimapObject)
                    {
                        return DepotPoints.Count + MissionFinalPoints.Count + GasStationPoints.Count + MotelPoints.Count + i;
                    }
                }
                break;
            default:
                break;
        }
        return -1;
	}

    /// <summary>
    /// Takes 5 percentage points at most once every 6 seconds and stops once RewardPercent is 35 or
    /// lower, so 100 drops to 35 after 13 penalties. Between missions RewardPercent is 0, so
    /// nothing happens. The message shows the total lost, e.g. 5% after the first penalty.
    /// </summary>
    internal void AddPenalty()
    {
        if ((RewardPercent > 35) && ((Time.time - LastPenaltyTime) > 6))
        {
            RewardPercent -= 5;
            IngameMessageManager.Instance.ShowMessage("The delivery was corrupted! penalty: " + (100-RewardPercent) + "%", 2f, 0.2f);
            LastPenaltyTime = Time.time;
        }
    }

    /// <summary>
    /// Disabling each spawn point also clears its trailer reference in its OnDisable.
    /// </summary>
    internal void ClearAllTrailers()
    {
        foreach (var trailer in MissionTrailers)
        {
            Destroy(trailer);
        }
        MissionTrailers.Clear();
        foreach (var spawnPoint in MissionSpawnPoints)
        {
            spawnPoint.gameObject.SetActive(false);
        }
    }

    internal void ShowOtherMinimapPoints(bool Show = true)
    {
        foreach (var minimapPoint in GasStationPoints)
        {
            minimapPoint.SetActive(Show);
        }
        foreach (var minimapPoint in MotelPoints)
        {
            minimapPoint.SetActive(Show);
        }
    }

    /// <summary>
    /// Clearing IsWeightCheckNeed lets the finish point trigger accept the trailer.
    /// </summary>
    internal void CheckWeight()
    {
        CurrentMission.IsWeightCheckNeed = false;
        IngameMessageManager.Instance.ShowMessage("The weight was checked.", 1.5f, 0.2f);
        IngameMessageManager.Instance.ShowMessage("Now you need to head for the truck depot marked on the minimap!", 5f, 1f);

    }
    /// <summary>
    /// Waits, then shows the message; StopAllCoroutines in AbortMission cancels it if it is still
    /// waiting.
    /// </summary>
    private IEnumerator ShowMessageWithDelay(float time, string message, float messagetime, float fadeout)
    {
        yield return new WaitForSeconds(time);
        IngameMessageManager.Instance.ShowMessage(message, messagetime, fadeout);
    }
}
