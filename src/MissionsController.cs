/*
 * Resets the shared level state at start. After a 0.5 s delay it collects the Mission components
 * under missionsSpawn and then checks each one every frame.
 */
using UnityEngine;

[RequireComponent(typeof(Array))]
public class MissionsController : MonoBehaviour
{
    public Transform missionsSpawn;

    Mission[] missions = new Mission[0];

    void Start()
    {
        Finish.finished = false;
        Massive.detailCount = 0;
        Array.checkBonuses = 0;
        Timer.time = 0;
        // Until LoadMissions runs, missions is empty, so Update does nothing.
        Invoke("LoadMissions", 0.5f);
    }
    void LoadMissions()
    {
        missions = new Mission[missionsSpawn.childCount];
        for (int i = 0; i < missionsSpawn.childCount; i++)
        {
            missions[i] = missionsSpawn.GetChild(i).GetComponent<Mission>();
            if (missions[i] != null) missions[i].transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().font = Resources.Load<Font>("SourceHanSansCN-Medium");
        }
    }

    void Update()
    {
        for (int i = 0; i < missions.Length; i++)
        {
            // Missions that destroyed their component compare equal to null and are skipped.
            if (missions[i] != null) missions[i].MissionCheck();
        }
    }
}
