/*
 * Schedules delayed destruction of Unity objects through a single manager that creates itself when
 * needed. Each target has one queue entry and one running coroutine, so scheduling it again
 * restarts the delay instead of adding a second entry. When the delay ends, a GameObject is
 * untagged, loses its child Food, has its colliders made triggers and sinks before being
 * destroyed; any other object is destroyed at once. A GameObject can first drop onto ground found
 * by a sphere cast.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;

public class DestroyManager : MonoBehaviour
{
    [Serializable]
    public class ObjectToDestroy
    {
        [SerializeField]
        public float timer;
        public Object target;
        public Coroutine coroutine;

        public bool fallOnGround;
        public Vector3 fallStartPos;
        public Vector3 fallYPos;

        public ObjectToDestroy(Object target, float delay, bool fallOnGround)
        {
            this.target = target;
            timer = delay;
            this.fallOnGround = fallOnGround;
            if (fallOnGround)
            {
                var go = target as GameObject;
                if (go != null)
                {
                    fallStartPos = go.transform.position;
                    // выстрел рейкастом и проверка на землю
                    var ray = new Ray(fallStartPos + Vector3.up, Vector3.down);
                    RaycastHit hit;
                    if (Physics.SphereCast(ray, 1f, out hit, 100f, GamePrefabs.Prefabs.onDeathFallLayerMask, QueryTriggerInteraction.Ignore))
                    {
                        // A hit within 0.1 of the world origin is not recorded, so fallYPos stays
                        // zero and no fall happens.
                        if (Vector3.Distance(hit.point, Vector3.zero) > 0.1f)
                        {
                            fallYPos = hit.point;
                        }
                        else
                        {
                            fallOnGround = false;
                        }
                    }
                    else
                    {
                        fallOnGround = false;
                    }
                }
                else
                {
                    fallOnGround = false;
                }
            }
        }
    }

    private static DestroyManager instance;

    [SerializeField]
    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    private List<ObjectToDestroy> objects;

    /// <summary>
    /// Finds an existing manager or creates a GameObject carrying one, so the static methods work
    /// even when none is placed in the scene.
    /// </summary>
    private static DestroyManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<DestroyManager>();
                if (instance == null) {
                    instance = new GameObject("DestroyManager", typeof(DestroyManager)).GetComponent<DestroyManager>();
                }
            }

            return instance;
        }
    }

    private void Awake()
    {
        // Keeps the list if the inspector has already filled it.
        if (objects == null) {
            objects = new List<ObjectToDestroy>();
        }
    }

    public static void Destroy(Object target, float delay = 0, bool fallOnGround = false)
    {
        Instance.DestroyNotStatic(target, delay, fallOnGround);
    }

    public static void Cancel(Object target)
    {
        Instance.CancelNotStatic(target);
    }

    public static void RefreshTimer(Object target)
    {
        Instance.RefreshTimerNotStatic(target);
    }

    private void RefreshTimerNotStatic(Object target)
    {
        // Only a target that is already queued is restarted, using its stored delay. Unknown
        // targets are ignored.
        var obj = objects.Find(o => o.target == target);

        if (obj != null) {
            obj.fallOnGround = false; // если запрошено обновление, то не надо, чтобы падали - особенности скрипта "повар"
            // если объект уже был в очереди, 
            // то надо удалить его, т.к. иначе он будет вписан дважды 
            // и удаление через Cancel будет неправильным.
            if (obj.coroutine != null) {
                StopCoroutine(obj.coroutine);
            }

            obj.coroutine = StartCoroutine(DestroyCoroutine(obj));
        }
    }

    private void CancelNotStatic(Object target)
    {
        // Unknown targets are ignored.
        var obj = objects.Find(o => o.target == target);
        if (obj != null) {
            StopCoroutine(obj.coroutine);
            objects.Remove(obj);
        }
    }

    private void DestroyNotStatic(Object target, float delay, bool fallOnGround)
    {
        // A target that is already queued keeps its entry and its ground position from the first
        // call, but takes the new delay and fall flag.
        var obj = objects.Find(o => o.target == target);

        if (obj == null) {
            obj = new ObjectToDestroy(target, delay, fallOnGround);

            objects.Add(obj);
        }
        else {
            obj.timer = delay;
            obj.fallOnGround = fallOnGround;
        }

        // если объект уже был в очереди, 
        // то надо удалить его, т.к. иначе он будет вписан дважды 
        // и удаление через Cancel будет неправильным.
        if (obj.coroutine != null) {
            StopCoroutine(obj.coroutine);
        }

        obj.coroutine = StartCoroutine(DestroyCoroutine(obj));
    }

    private IEnumerator DestroyCoroutine(ObjectToDestroy target)
    {
        var fallDistance = Vector3.Distance(target.fallStartPos, target.fallYPos);
        // The fall runs only when ground was found, the fall is requested, and the delay is
        // non-zero.
        if (fallDistance > 0 && target.fallYPos != Vector3.zero && target.fallOnGround && target.timer != 0) {
            var targetTransform = (target.target as GameObject).transform;
            float timer = 0;
            while (timer < target.timer) {
                timer += Time.deltaTime;
                // Progress grows with the square of time, like free fall. With gravity at -9.81
                // and a 5-unit drop, it reaches 1 after about 0.71 s; Lerp clamps it, so the
                // object rests on the ground until the delay ends.
                float progress = -Physics.gravity.y * timer * timer / fallDistance;
                var lerpingPos = Vector3.Lerp(target.fallStartPos, target.fallYPos, progress);
                // The transform may be destroyed during the fall, and the Unity null check skips
                // moving it.
                if (targetTransform) {
                    targetTransform.position = lerpingPos;
                }

                yield return 0;
            }
        }
        else {
            // Targets that do not fall simply wait out the delay.
            yield return new WaitForSeconds(target.timer);
        }

        // The entry is removed first, so a later Destroy on the same target creates a fresh entry.
        objects.Remove(target);
        var go = target.target as GameObject;
        target.coroutine = null;
        if (go != null) {
            go.tag = "Untagged";
            var food = go.GetComponentInChildren<Food>();
            if (food != null) {
                Destroy(food); // meat больше не с тэгом еды
            }

            // GameObjects sink before destruction, while other Object types are destroyed
            // immediately.
            StartCoroutine(GoToGround(target));
        }
        else {
            Object.Destroy(target.target);
        }
    }

    /// <summary>
    /// Colliders become triggers so they stop colliding. The object moves down 0.9 units per second
    /// while t drops 0.3 per second, so sinking lasts about 6.7 s and covers 6 units before
    /// destruction.
    /// </summary>
    private IEnumerator GoToGround(ObjectToDestroy target)
    {
        var tr = (target.target as GameObject).transform;
        var colliders = tr.GetComponentsInChildren<Collider>();
        foreach (var c in colliders) {
            c.isTrigger = true;
        }

        var t = 0f;
        var down = Vector3.down * 3f;
        var delta = 1f;
        while (t > -2) {
            delta = Time.deltaTime * .3f;
            if (tr != null) {
                tr.position += down * delta;
            }
            else {
                // If the object is already gone, this ends the loop.
                t = -2;
            }

            t -= delta;
            yield return 0;
        }

        Object.Destroy(target.target);
    }
}
