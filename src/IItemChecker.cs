using UnityEngine;

/// <summary>
/// Told by a PlayerTriggerCollider when an object comes into reach or leaves it.
/// </summary>
public interface IItemChecker
{
    void CheckItem(GameObject item);
    void UncheckItem(GameObject item);
}
