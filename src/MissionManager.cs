/*
 * Scene-wide holder of the mission, found with FindObjectOfType on the first use of Instance;
 * Restart rewinds the mission to task 0 and sets every task's progress to 0.
 */
using UnityEngine;

public class MissionManager : MonoBehaviour
{
    private static MissionManager instance;
    public static MissionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MissionManager>();
            }
            return instance;
        }
    }

    public Mission mission;

    /// <summary>
    /// Sets the mission back to its first task with no progress.
    /// </summary>
    public void Restart()
    {
        // With no mission assigned it takes Mission.Instance, and it does nothing if that is null
        // too.
        if (mission == null)
        {
            mission = Mission.Instance;
        }
        if (mission == null)
        {
            return;
        }
        mission.currentTask = 0;
        foreach (var task in mission.tasks)
        {
            task.progress = 0;
        }
    }
}
