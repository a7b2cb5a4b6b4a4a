using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Custom look of an animal: one material out of customs on all its renderers.
/// </summary>
public class CustomizeMaterialAbility : PassiveAbility
{
    public int selected;
    public List<Renderer> renderers;
    public List<Material> customs;

    public void SetCustom(int index)
    {
        foreach (var item in renderers)
        {
            item.material = customs[index];
        }
        selected = index;
    }
}
