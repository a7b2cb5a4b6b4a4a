using UnityEngine;

/// <summary>
/// The shop screen: initialises the shop items under it.
/// </summary>
public class ShopController : MonoBehaviour
{
    private static ShopController instance;
    public static ShopController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ShopController>();
            }
            return instance;
        }
    }

    public void Initialize()
    {
        // Inactive items count too, so hidden shop pages are ready when they open.
        foreach (var item in GetComponentsInChildren<ShopItem>(true))
        {
            item.Initialize();
        }
    }
}
