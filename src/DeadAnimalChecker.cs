/*
 * Copies the player's selected customization onto a shop item's mannequin whenever that item
 * raises its initialize event; Awake registers the handler once.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeadAnimalChecker : MonoBehaviour
{

    public CustomizeMaterialAbility playerCustomize;
    public ShopItem deadAnimalItem;
    private void Awake()
    {
        if(deadAnimalItem != null)
            deadAnimalItem.InitializeEvent += SetSkin;
    }

    private void SetSkin(bool hasMannequin)
    {
        //прихорашиваем манекен
        if(playerCustomize != null)
        {
            // When hasMannequin is false, or any link in the chain is missing, nothing is copied.
            if (hasMannequin && deadAnimalItem.mannequin != null && deadAnimalItem.mannequin.mainCustomize != null )
            deadAnimalItem.mannequin.mainCustomize.SetCustom(playerCustomize.selected);
        }
    }
}
