/*
 * Overwrites Food prefab fields with rows read from a cloud balance sheet, and also declares a
 * serializable name/value record. LoadData does nothing unless a sheet id is set and
 * loadFoodParameters is on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BaseCloudData
{
    public string name;
    public int value;
}

public class CloudHelper : MonoBehaviour
{
    private static CloudHelper instance;

    /// <summary>
    /// Lazily finds the first CloudHelper in the scene. It stays null if the scene has none.
    /// </summary>
    public static CloudHelper Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<CloudHelper>();
            }

            return instance;
        }
    }



    [Header("Подгрузка значений еды из облака в префабы. Меняет префабы!")]
    public bool loadFoodParameters;
    public List<Food> foodPrefabs;

    [Serializable]
    public class FoodCloudData
    {
        public string name;
        public float health;
        public float satiety;
        public bool isSpecial;
        public float eatTime = 3.5f;
    }

    public void LoadData()
    {
        if (LANRIDOR.GameManager.balanceSheetId == null)
            return;

        if (loadFoodParameters)
        {
            var foodsData = LANRIDORCloud.ReadSheet<FoodCloudData>(LANRIDOR.GameManager.balanceSheetId, "Food");

            if (foodsData != null)
            {
                foreach (var item in foodsData)
                {
                    // Names must match exactly. Rows with no matching prefab are skipped, and if
                    // two prefabs share a name, only the first in the list is updated.
                    var food = foodPrefabs.Find(o => o.name.Equals(item.name));

                    if (food != null)
                    {
                        food.healthRestore = item.health;
                        food.satietyRestore = item.satiety;
                        food.isSpecial = item.isSpecial;
                        // The sheet's eat time is stored in the Food size field.
                        food.size = item.eatTime;
                    }
                }
            }
        }
    }
}
