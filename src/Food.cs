/*
 * Eaters call Eat repeatedly with a bite amount, which moves progress from 0 toward 1 and returns
 * how much of the meal that bite used. On finishing, the eater is notified. Finite food then
 * removes this component, disables any Animal, and hands its GameObject (and an emptied parent if
 * requested) to DestroyManager. Infinite food resets to 0 instead. Destroyed fires from OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Food : MonoBehaviour
{
    public Action<Food> Destroyed;
    public Transform grabPosition;

    public float size = 3.5f;
    public float healthRestore = 15;
    public float satietyRestore = 15;
    public bool infinite;
    public float progress;
    public bool isSpecial;
    public bool needToDestroyParent;

    public List<Collider> colliders;

    /// <summary>
    /// Looks on the object first and then its parents. Returns null for a null target.
    /// </summary>
    public static Food Check(GameObject target)
    {
        if (target == null) return null;
        var food = target.GetComponent<Food>();
        if (food == null) {
            food = target.GetComponentInParent<Food>();
        }

        return food;
    }

    private void Awake()
    {
        // A zero size is replaced by the summed diagonals of the child renderer bounds.
        if (size == 0) {
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var rend in renderers) {
                size += rend.bounds.size.magnitude;
            }
        }

        colliders = new List<Collider>(GetComponentsInChildren<Collider>());
        // Trigger colliders are dropped while more than one collider remains, so two triggers
        // leave one behind for SetTrigger.
        for (int i = 0; i < colliders.Count; i++) {
            if (colliders[i].isTrigger && colliders.Count > 1) {
                colliders.RemoveAt(i);
                i--;
            }
        }
    }

    public float Eat(EatAbility target, float damage)
    {
        // Example: progress 0.8 and damage 0.5 give a start of 0.8 and an end clamped to 1, so Eat
        // returns 0.2. Once progress is at 1 or above, Eat returns 0.
        var startProgress = progress < 1 ? progress : 1;
        var endProgress = startProgress;
        if (progress < 1) {
            progress += damage;
            endProgress = progress < 1 ? progress : 1;

            if (progress >= 1) {
                target.Ate(this);

                if (!infinite) {
                    Destroy(this);
                    var animal = GetComponent<Animal>();
                    if (animal != null) {
                        animal.enabled = false;
                    }

                    DestroyManager.Destroy(gameObject);
                    if (needToDestroyParent) {
                        // The parent is destroyed only when this object is its last child.
                        if (transform.parent.childCount == 1) {
                            DestroyManager.Destroy(transform.parent.gameObject);
                        }
                    }
                    else {
                        // Otherwise the object is detached from its parent while DestroyManager
                        // holds it.
                        transform.SetParent(null);
                    }
                }
                else {
                    progress = 0;
                }
            }
        }

        return (endProgress - startProgress);
    }

    public void SetTrigger(bool isTrigger)
    {
        foreach (var item in colliders) {
            item.isTrigger = isTrigger;
        }
    }

    private void OnDestroy()
    {
        if (Destroyed != null) Destroyed(this);
    }
}
