using System;
using UnityEngine;

/// <summary>
/// Buttons of the cheat panel; GameManager listens to the static events.
/// </summary>
public class LANRIDORCheatGUI : MonoBehaviour
{
    public static event Action OnWinLevel;
    public static event Action OnAddMoney;
    public static event Action OnClearPrefs;

    public void WinLevel()
    {
        if (OnWinLevel != null)
        {
            OnWinLevel();
        }
    }

    public void AddMoney()
    {
        if (OnAddMoney != null)
        {
            OnAddMoney();
        }
    }

    public void ClearPrefs()
    {
        if (OnClearPrefs != null)
        {
            OnClearPrefs();
        }
    }
}
