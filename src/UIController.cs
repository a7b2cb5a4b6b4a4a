using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game screen parts the scripts drive: money, control buttons, full-screen fade, progress panel and records.
/// </summary>
public class UIController : MonoBehaviour
{
    private static UIController instance;
    public static UIController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UIController>();
            }
            return instance;
        }
    }

    public MapController mapController;
    public Text moneyText;
    public List<GameObject> controlButtons;
    [Tooltip("Full-screen image used for fades.")]
    public Image fadeImage;

    [Header("Progress")]
    public GameObject progressPanel;
    public Image progressIcon;
    public StatBar progressBar;

    [Header("Records")]
    public GameObject recordsPanel;
    public Text metersText;
    public Text killsText;
    public Text spawnedText;
    public Text totalText;

    Coroutine fadeCoroutine;
    Coroutine progressCoroutine;

    public void SetMoney(int money)
    {
        moneyText.text = money.ToString();
    }

    public void SetControlButtons(bool isActive)
    {
        foreach (var button in controlButtons)
        {
            button.SetActive(isActive);
        }
    }

    /// <summary>
    /// Moves the fade image's colour from its current one to the target over the given seconds.
    /// </summary>
    public void FadeTo(Color color, float seconds)
    {
        // A new fade replaces the running one and starts from wherever that one got to.
        if (fadeCoroutine != null)
        {
            StopCoroutine(fadeCoroutine);
        }
        fadeCoroutine = StartCoroutine(FadeCoroutine(color, seconds));
    }

    IEnumerator FadeCoroutine(Color color, float seconds)
    {
        var startColor = fadeImage.color;
        for (float time = 0; time < seconds; time += Time.deltaTime)
        {
            fadeImage.color = Color.Lerp(startColor, color, time / seconds);
            yield return null;
        }
        fadeImage.color = color;
        fadeCoroutine = null;
    }

    /// <summary>
    /// Shows the progress panel; unless keepShown, it hides after showSeconds without a new call.
    /// </summary>
    public void ShowProgress(Sprite icon, float value, float showSeconds, bool keepShown)
    {
        progressPanel.SetActive(true);
        progressIcon.sprite = icon;
        progressBar.fillAmount = value;
        if (progressCoroutine != null)
        {
            StopCoroutine(progressCoroutine);
            progressCoroutine = null;
        }
        if (!keepShown)
        {
            progressCoroutine = StartCoroutine(HideProgressCoroutine(showSeconds));
        }
    }

    IEnumerator HideProgressCoroutine(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        progressPanel.SetActive(false);
        progressCoroutine = null;
    }

    public void ShowTotalRecords(int meters, int kills, int spawned, int total)
    {
        if (recordsPanel != null)
        {
            recordsPanel.SetActive(true);
        }
        metersText.text = meters.ToString();
        killsText.text = kills.ToString();
        spawnedText.text = spawned.ToString();
        totalText.text = total.ToString();
    }
}
