/*
 * Finish point trigger: a Trailer-tagged collider entering sets CanCompleteMission once the weight
 * check is done, or asks for the check. Leaving clears the flag.
 */
using UnityEngine;

public class MissionPointsCollisionHandler: MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Trailer"))
		{
            // Needs a current mission. The reward shown is GetReward at the moment of entry and
            // can still drop with later penalties.
            if (MissionManager.Instance.CurrentMission.IsWeightCheckNeed == false)
            {
                MissionManager.Instance.CanCompleteMission = true;
                IngameMessageManager.Instance.ShowMessage("Turn off engine to complete delivery! \nYou’ve been rewarded $" + MissionManager.Instance.GetReward(), 3f, 1f);
            }
            else
            {
                IngameMessageManager.Instance.ShowMessage("You need to check the weight of the trailer!", 3f, 0.5f);
            }
		}
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Trailer"))
        {
            MissionManager.Instance.CanCompleteMission = false;
        }
    }
}
