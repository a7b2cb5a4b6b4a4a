// Stand-in for the ads module's display part: no ads are shown, a shown placement is printed.
using UnityEngine;

public class GBNHZshow
{
    static GBNHZshow instance;
    public static GBNHZshow Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GBNHZshow();
            }
            return instance;
        }
    }

    /// <summary>
    /// Kind of reward the last rewarded ad gives.
    /// </summary>
    public int currentRewardType;
    public bool gameScene { get; private set; }
    public bool intervalAdPaused { get; private set; }

    // Lets callers test the instance as in `if (GBNHZshow.Instance)`.
    public static implicit operator bool(GBNHZshow show)
    {
        return (object)show != null;
    }

    public void SetGameSceneFlag(bool isGameScene)
    {
        gameScene = isGameScene;
    }

    public void Show(string placement)
    {
        Debug.Log("ads: show " + placement);
    }

    public void PauseIntervalAd()
    {
        intervalAdPaused = true;
    }

    public void StartIntervalAd()
    {
        intervalAdPaused = false;
    }
}
