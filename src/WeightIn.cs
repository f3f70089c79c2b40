/*
 * Weigh-station trigger: while a Trailer-tagged collider is inside, MissionManager.CanCheckWeight
 * is true and the player is told to turn off the engine.
 */
using UnityEngine;

public class WeightIn : MonoBehaviour
{

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Trailer"))
        {
            MissionManager.Instance.CanCheckWeight = true;
            IngameMessageManager.Instance.ShowMessage("Turn off engine to check the weight of trailer.", 3f, 0.5f);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Trailer"))
        {
            MissionManager.Instance.CanCheckWeight = false;
        }
    }
}
