// Stand-in for the analytics plugin: events are printed instead of sent.
using UnityEngine;

public class LANRIDORFlurry
{
    static LANRIDORFlurry instance;
    public static LANRIDORFlurry Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LANRIDORFlurry();
            }
            return instance;
        }
    }

    public void pSetEventStr(string eventName)
    {
        Debug.Log("analytics: " + eventName);
    }
}
