using UnityEngine;

public class RoadCollisionHandler : MonoBehaviour
{
    // Private Variables
    private float TimeBeforePenalty = 0;
    /// <summary>
    /// Time of the last road exit, not a duration.
    /// </summary>
    private float TimeOffRoad = 0;

    // Public Variables
    public bool IsOnRoad = true;
    private bool ShowWarning = true;

    /// <summary>
    ///  Handle when the player should be warned and penalized!
    /// </summary>
    private void Update()
    {
        if(MissionManager.Instance.CurrentMission != null) // Check mission is running
        {
            if(IsOnRoad) // Early Exit
            {
                return;
            }

            if(Time.time - TimeOffRoad > 6 && ShowWarning) // Check player been off road more than 6s
            {
                IngameMessageManager.Instance.ShowMessage("Remain on the road to prevent damaged goods!", 2.0f, 0.5f, false); // Send a warning
                TimeBeforePenalty = Time.time; // Remember when the warning is shown
                ShowWarning = false; // Don't show another warning now until it resets
            }

            // Check player been off the road more than 6s and has been more than 5s since last warning
            if (Time.time - TimeOffRoad > 6 && Time.time - TimeBeforePenalty > 5)
            {
                // This needs five seconds since the warning, so penalties start about 11 seconds
                // off road and repeat every frame until the road is touched again.
                MissionManager.Instance.AddPenalty(); // Give the player a penalty
            }
        }
    }
    
    private void OnCollisionStay(Collision collision)
    {
        if (collision.collider.CompareTag("Road"))
        {
            // Stay fires every physics step while touching, so leaving one road piece while still
            // on another is undone on the next step.
            IsOnRoad = true;
            ShowWarning = false;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.collider.CompareTag("Road"))
        {
            IsOnRoad = false;
            // Roads may be solid colliders or triggers; both paths set the same state.
            TimeOffRoad = Time.time;
            ShowWarning = true;
        }
    }

    private void OnTriggerStay(Collider other)
    {
       if(other.CompareTag("Road"))
        {
            IsOnRoad = true;
            ShowWarning = false;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Road"))
        {
            IsOnRoad = false;
            TimeOffRoad = Time.time;
            ShowWarning = true;
        }
    }
}
