using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cooldown overlay of an ability button: an Image on this object, the Button on it or a parent.
/// </summary>
public class btnCd : MonoBehaviour
{
    Coroutine timerCoroutine;

    public void SetTimer(float seconds)
    {
        if (timerCoroutine != null) { StopCoroutine(timerCoroutine); }
        timerCoroutine = StartCoroutine(Timer(seconds));
    }

    IEnumerator Timer(float seconds)
    {
        var button = GetComponentInParent<Button>();
        var image = GetComponent<Image>();
        button.interactable = false;
        // The fill runs from 1 down to 0 over the cooldown, in game time.
        for (float time = 0; time < seconds; time += Time.deltaTime)
        {
            image.fillAmount = 1 - time / seconds;
            yield return null;
        }
        image.fillAmount = 0;
        button.interactable = true;
        timerCoroutine = null;
    }
}
