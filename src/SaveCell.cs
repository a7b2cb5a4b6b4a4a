using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saved state: money, the chosen animal's index and the animals to choose from.
/// </summary>
[CreateAssetMenu(fileName = "SaveCell", menuName = "Save cell")]
public class SaveCell : ScriptableObject
{
    public int MONEY;
    public int CURRENT_ANIMAL;
    public List<AnimalSave> Animals = new List<AnimalSave>();
}
