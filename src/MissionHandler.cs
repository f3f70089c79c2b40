/*
 * Mission data carried by each trailer: a random reward, a 7 in 10 chance that a weight check is
 * required, the spawn point it came from and a randomly picked finish point. Awake registers the
 * trailer with MissionManager, and the spawn point calls SetSpawnPoint after creating it.
 */
using UnityEngine;

public class MissionHandler:MonoBehaviour
{
	public int Reward;

	public GameObject FinishPoint;
    
    public TrailerController trailerControl;
    public GameObject trailerContainer;
    public MissionSpawnPoint SpawnPoint;

    public bool IsWeightCheckNeed = false;

    void Awake()
	{
        trailerControl = GetComponent<TrailerController>();
        trailerContainer = gameObject;

		// Range with ints excludes the top, so Reward is 500 to 1100 in steps of 100.
		Reward = UnityEngine.Random.Range(5,12)*100;
	    // Draws of 0 to 6 out of 0 to 9 make the check required.
	    IsWeightCheckNeed = UnityEngine.Random.RandomRange(0, 10) < 7;
		MissionManager.Instance.MissionTrailers.Add(this.gameObject);
	}

    public void SetSpawnPoint(MissionSpawnPoint sp)
    {
        SpawnPoint = sp;
        int spid = MissionManager.Instance.GetSpawnPointID(sp);
        int rndPoint = 0;
        // Redraws until the finish index differs from the spawn point's index divided by 3; spawn
        // points 6, 7 and 8 all exclude finish point 2.
        do
        {
            rndPoint = UnityEngine.Random.Range(0, MissionManager.Instance.MissionFinalPoints.Count);
        }
        while (rndPoint == spid / 3);

        FinishPoint = MissionManager.Instance.MissionFinalPoints[rndPoint];
    }

    /// <summary>
    /// Frees the spawn point so the next GenerateMissions spawns a new trailer there.
    /// </summary>
    public void SetNullTrailerOnSP()
    {
        SpawnPoint.trailer = null;
    }
}
