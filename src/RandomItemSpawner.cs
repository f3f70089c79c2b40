using System.Collections.Generic;
using UnityEngine;

public class RandomItemSpawner : MonoBehaviour
{
    // Public Variables
    public List<GameObject> PossibleSpawns = new List<GameObject>();

    // Private Variables
    private List<GameObject> ActiveItems = new List<GameObject>();

    public void SpawnItems(Vector3 Velocity = new Vector3(), Vector3 AngularVelocity = new Vector3())// Function UsedWhen Collider Is Crashed Into
    {
        if (PossibleSpawns.Count > 0) // Check For Game Object In List
        {
            // The integer overload excludes the maximum, so index runs from 0 to Count - 1.
            int index = Random.Range(0, PossibleSpawns.Count);
            GameObject SpawnItem = Instantiate(PossibleSpawns[index], transform.position, Quaternion.LookRotation(transform.forward));

            // Fix Model Scaling
            if(transform.localScale != Vector3.one)
            {
                // If Item Parent Is Scaled Then We Need To Scale Item Manually
                Vector3 NewScaling = SpawnItem.transform.localScale;
                // The spawned item is not parented, so this spawner's scale is applied per axis:
                // prefab scale (1, 2, 1) under scale (2, 2, 2) becomes (2, 4, 2).
                NewScaling.x *= transform.localScale.x; NewScaling.y *= transform.localScale.y; NewScaling.z *= transform.localScale.z;
                SpawnItem.transform.localScale = NewScaling;
            }

            // Set Velocity & Rigidbody Variable
            Rigidbody SpawnRigidBody = SpawnItem.GetComponent<Rigidbody>();
            // Every prefab in PossibleSpawns needs a Rigidbody; clearing isKinematic lets physics
            // move it with the passed velocities, which default to zero.
            SpawnRigidBody.velocity = Velocity;
            SpawnRigidBody.angularVelocity = AngularVelocity;
            SpawnRigidBody.isKinematic = false;

            // Append Spawned Items
            ActiveItems.Add(SpawnItem);
        }
    }

    public void CleanupItems()
    {
        // Destroy Leftover Active Items
        foreach (GameObject Item in ActiveItems)
        {
            Destroy(Item);
        }

        // Clear Active Items List
        ActiveItems.Clear();
    }
    
    /// <summary>
    /// Clearing first leaves only the new item tracked and alive.
    /// </summary>
    public void RespawnItems(Vector3 Velocity = new Vector3(), Vector3 AngularVelocity = new Vector3())
    {
        // Cleanup Before Spawning
        CleanupItems();

        // Spawn Item
        SpawnItems(Velocity, AngularVelocity);
    }
}
