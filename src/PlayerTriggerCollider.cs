using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trigger box on the animal: keeps the objects in reach and tells the item checkers.
/// </summary>
public class PlayerTriggerCollider : MonoBehaviour
{
    public List<GameObject> collidedObjects = new List<GameObject>();
    public List<IItemChecker> itemCheckers = new List<IItemChecker>();

    void OnTriggerEnter(Collider other)
    {
        if (!collidedObjects.Contains(other.gameObject))
        {
            collidedObjects.Add(other.gameObject);
        }
        foreach (var checker in itemCheckers.ToArray())
        {
            checker.CheckItem(other.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        collidedObjects.Remove(other.gameObject);
        foreach (var checker in itemCheckers.ToArray())
        {
            checker.UncheckItem(other.gameObject);
        }
    }
}
