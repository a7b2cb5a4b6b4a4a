using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A filled Image bar that slides toward the value it is given.
/// </summary>
public class StatBar : MonoBehaviour
{
    public Image image;
    /// <summary>
    /// Bar fraction moved per second.
    /// </summary>
    public float speed = 2;
    float target = 1;

    public float fillAmount
    {
        get { return target; }
        set { target = value; }
    }

    /// <summary>
    /// Sets the bar at once, without sliding.
    /// </summary>
    public void FillRaw(float value)
    {
        target = value;
        image.fillAmount = value;
    }

    void Update()
    {
        // Unscaled, so the bar still moves on a paused screen.
        image.fillAmount = Mathf.MoveTowards(image.fillAmount, target, speed * Time.unscaledDeltaTime);
    }
}
