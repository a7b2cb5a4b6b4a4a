using System;

/// <summary>
/// One step of a mission; done when progress reaches neededProgress.
/// </summary>
[Serializable]
public class MissionTask
{
    public TaskType type;
    public int neededProgress = 1;
    public int progress;
}
