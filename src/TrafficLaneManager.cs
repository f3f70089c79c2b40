using UnityEngine;
using System.Collections.Generic;

public class TrafficLaneManager : MonoBehaviour
{
	public static TrafficLaneManager Instance;
	public List<GameObject> TrafficPrefabs = new List<GameObject>();
	public List<Transform> MapLanes = new List<Transform>(); // Per map: each child is a lane start, facing along the lane
	public float LaneLength = 400f;
	public float MinDistanceToPlayer = 50f;

	// Counts every spawn call, so the level start's spawn loop always ends
	public int TotalAIVehicles { get; private set; }

	private int ActiveMap;
	private Transform ActiveVehicle;
	private List<GameObject> SpawnedVehicles = new List<GameObject>();

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	public void SetActiveMap(int MapID)
	{
		ActiveMap = MapID;
	}

	public void SetActiveVehicle(Transform Vehicle)
	{
		ActiveVehicle = Vehicle;
	}

	// One vehicle at a random place on a random lane, away from the player (a few tries, else none)
	public void SpawnRandomTrafficVehicle()
	{
		TotalAIVehicles++;
		Transform Lanes = MapLanes[ActiveMap];

		for (int Try = 0; Try < 10; Try++)
		{
			Transform Lane = Lanes.GetChild(Random.Range(0, Lanes.childCount));
			Vector3 Position = Lane.position + Lane.forward * Random.Range(0f, LaneLength);

			if (ActiveVehicle == null || Vector3.Distance(Position, ActiveVehicle.position) >= MinDistanceToPlayer)
			{
				GameObject Vehicle = Instantiate(TrafficPrefabs[Random.Range(0, TrafficPrefabs.Count)], Position, Lane.rotation);
				Vehicle.transform.SetParent(transform);
				SpawnedVehicles.Add(Vehicle);
				return;
			}
		}
	}

	public void DespawnAllTraffic()
	{
		foreach (GameObject Vehicle in SpawnedVehicles)
		{
			Destroy(Vehicle);
		}

		SpawnedVehicles.Clear();
		TotalAIVehicles = 0;
	}
}
