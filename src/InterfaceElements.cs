/*
 * Describes one interface variant: the objects it toggles and the stat bars it wires into
 * abilities. SetElementsActive toggles only StartGameObjects and leaves GameElements untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class InterfaceElements
{
    [HideInInspector]
    public string name;
    public InterfaceTypes interfaceName;
    [Header("Game objects:")]
    public List<GameObject> GameElements;
    public List<GameObject> StartGameObjects;
    public List<BarAbility> abilities;
    public void SetElementsActive(bool isActive)
    {
        foreach(var obj in StartGameObjects)
        {
            if(obj)obj.SetActive(isActive);
        }
        // Bars are assigned only on activation; deactivating leaves each ability's statBar as it
        // was.
        if(isActive && abilities.Count > 0)
        {
            foreach(var ability in abilities)
            {
                if(ability.bar != null && ability.ability != null)
                {
                    ability.ability.statBar = ability.bar;
                }
            }
        }
    }

}
