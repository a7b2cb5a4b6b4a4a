using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's tasks, done in order; finishing the last one wins the level.
/// </summary>
public class Mission : MonoBehaviour
{
    public static Mission Instance;
    public List<MissionTask> tasks = new List<MissionTask>();
    public int currentTask;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Counts only toward the current task, and only when its type matches.
    /// </summary>
    public static void Progress(TaskType type, int amount)
    {
        if (Instance == null || Instance.currentTask >= Instance.tasks.Count)
        {
            return;
        }
        var task = Instance.tasks[Instance.currentTask];
        if (task.type != type)
        {
            return;
        }
        task.progress += amount;
        if (task.progress >= task.neededProgress)
        {
            Instance.currentTask++;
            if (Instance.currentTask == Instance.tasks.Count)
            {
                LANRIDOR.GameManager.Instance.Win();
            }
        }
    }
}
