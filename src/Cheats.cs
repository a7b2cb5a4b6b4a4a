using UnityEngine;

/// <summary>
/// Opens the cheat panel after a fixed sequence of taps on the left and right screen sides.
/// </summary>
public class Cheats : MonoBehaviour
{
    private static Cheats instance;
    public static Cheats Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Cheats>();
            }
            return instance;
        }
    }

    public GameObject cheatPanel;

    // true is a tap on the left side.
    static readonly bool[] sequence = { true, true, false, false, true, false };
    int step;

    public void TapEnableCheats(bool left)
    {
        if (sequence[step] == left)
        {
            step++;
        }
        else
        {
            // A wrong tap starts over, and counts as the first step when it matches it.
            step = sequence[0] == left ? 1 : 0;
        }
        if (step == sequence.Length)
        {
            cheatPanel.SetActive(true);
            step = 0;
        }
    }
}
