using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings screen; GameManager writes the licenses into its text.
/// </summary>
public class SettingsManager : MonoBehaviour
{
    private static SettingsManager instance;
    public static SettingsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SettingsManager>();
            }
            return instance;
        }
    }

    public Text licensesText;
}
