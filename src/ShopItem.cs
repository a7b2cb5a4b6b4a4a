using System;
using CowsomizePlugin;
using UnityEngine;

/// <summary>
/// One shop entry, optionally shown on a mannequin.
/// </summary>
public class ShopItem : MonoBehaviour
{
    /// <summary>
    /// Fired by Initialize with whether the item has a mannequin.
    /// </summary>
    public Action<bool> InitializeEvent;
    public Mannequin mannequin;

    public void Initialize()
    {
        if (InitializeEvent != null)
        {
            InitializeEvent(mannequin != null);
        }
    }
}
