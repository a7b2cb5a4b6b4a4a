using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the save cell in PlayerPrefs and the animal kinds by upper-cased name.
/// </summary>
public class SaveManager : MonoBehaviour
{
    private static SaveManager instance;
    public static SaveManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SaveManager>();
            }
            return instance;
        }
    }

    public SaveCell saveCell;
    public List<AnimalKind> animalKinds = new List<AnimalKind>();
    public Dictionary<string, AnimalKind> animalKindsDictionary;

    void Awake()
    {
        animalKindsDictionary = new Dictionary<string, AnimalKind>();
        foreach (var kind in animalKinds)
        {
            animalKindsDictionary[kind.name.ToUpper()] = kind;
        }
        if (saveCell != null)
        {
            if (PlayerPrefs.HasKey("MONEY"))
            {
                saveCell.MONEY = PlayerPrefs.GetInt("MONEY");
            }
            if (PlayerPrefs.HasKey("CURRENT_ANIMAL"))
            {
                saveCell.CURRENT_ANIMAL = PlayerPrefs.GetInt("CURRENT_ANIMAL");
            }
        }
    }

    // The cell outlives the scene, as the asset does: what it holds is saved before the next scene's Awake reads it.
    void OnDestroy()
    {
        if (saveCell != null)
        {
            SaveData();
        }
    }

    public void SaveData()
    {
        PlayerPrefs.SetInt("MONEY", saveCell.MONEY);
        PlayerPrefs.SetInt("CURRENT_ANIMAL", saveCell.CURRENT_ANIMAL);
    }

    public void ClearData()
    {
        PlayerPrefs.DeleteAll();
        if (saveCell != null)
        {
            saveCell.MONEY = 0;
            saveCell.CURRENT_ANIMAL = 0;
        }
    }
}
