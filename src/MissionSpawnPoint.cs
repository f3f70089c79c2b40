/*
 * Spawn point that creates one random trailer prefab from MissionManager's TrailerList, raised by
 * a per-prefab height. It then hands itself to the trailer's MissionHandler, which picks a finish
 * point. The trailer reference marks the point as occupied; it is cleared when the point is
 * disabled or the mission ends, letting GenerateMissions spawn there again.
 */
using UnityEngine;

public class MissionSpawnPoint:MonoBehaviour
{

    public GameObject trailer;
    public int trailerID;

    public static MissionSpawnPoint Instance;

    void OnDisable()
    {
        // Clearing here lets the next GenerateTrailer spawn a fresh trailer once the point is
        // reactivated.
        trailer = null;
    }

    public void GenerateTrailer(int except1 = -1, int except2 = -1)
    {

        int rnd = 0;
        // Redraws until the type differs from both excluded types; -1 excludes nothing.
        do
        {
            rnd = UnityEngine.Random.Range(0, MissionManager.Instance.TrailerList.Count);
        }
        while (rnd == except1 || rnd == except2);
        
        var spawnPos = gameObject.transform.position;
        // Per-prefab lift above the spawn point; indices above 4 get no lift.
        switch (rnd)
        {
            case 0:
                spawnPos.y += 0.9761f;
                break;
            case 1:
                spawnPos.y += 0.9161f;
                break;
            case 2:
                spawnPos.y += 1.01f;
                break;
            case 3:
                spawnPos.y += 1.0161f;
                break;
            case 4:
                spawnPos.y += 0.9861f;
                break;
        }

        Instance = this;
        // An existing trailer is kept and trailerID left unchanged, but SetSpawnPoint below still
        // runs and picks a new finish point.
        if (trailer == null)
        {
            trailer = GameObject.Instantiate(MissionManager.Instance.TrailerList[rnd], spawnPos,
            gameObject.transform.rotation);
            trailerID = rnd;
        }

        trailer.GetComponent<MissionHandler>().SetSpawnPoint(this);
    }
}
