using System;
using UnityEngine;

/// <summary>
/// A kind of animal: its home prefab and whether it hunts instead of eating food.
/// </summary>
[Serializable]
public class AnimalKind
{
    public string name;
    public GameObject homePrefab;
    public bool isHunter;
}
