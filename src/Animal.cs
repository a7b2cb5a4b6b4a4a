using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animal root: collects the abilities on its children, applies cloud balance data, falls while
/// useGravity is set and hands its collision messages to the abilities in collisionCheckers.
/// </summary>
public class Animal : MonoBehaviour
{
    [Serializable]
    public class CloudAbilitiesData
    {
        public string name;
        public float baseLevel;
        public float perLevelBonus;
        public float regeneration;
        public float perLevelRegenerationBonus;
    }

    /// <summary>
    /// Animals of another side are enemies.
    /// </summary>
    public int side;
    public GameObject mapMark;
    public bool useGravity = true;
    public Transform animalTransform;
    public List<Animator> animators;
    public CharacterController cc;
    public Rigidbody rb;
    public List<Ability> collisionCheckers = new List<Ability>();
    List<Ability> abilities;

    protected virtual void Awake()
    {
        animalTransform = transform;
        cc = GetComponent<CharacterController>();
        rb = GetComponent<Rigidbody>();
        animators = new List<Animator>(GetComponentsInChildren<Animator>(true));
        abilities = new List<Ability>(GetComponentsInChildren<Ability>(true));
        // Every ability knows its animal before any AbilityAwake runs, since they look each other up.
        foreach (var ability in abilities)
        {
            ability.animal = this;
        }
        foreach (var ability in abilities)
        {
            ability.AbilityAwake();
        }
    }

    protected virtual void Start()
    {
        ApplyCloudData();
        foreach (var ability in abilities)
        {
            ability.AbilityStart();
        }
    }

    void ApplyCloudData()
    {
        // balanceSheetId falls back to GameManager.Instance.settings, so it is read only when one of them exists.
        if (LANRIDORCloud.currentBookId == null && LANRIDOR.GameManager.Instance == null) { return; }
        if (LANRIDOR.GameManager.balanceSheetId == null) { return; }
        var rows = LANRIDORCloud.ReadSheet<CloudAbilitiesData>(LANRIDOR.GameManager.balanceSheetId, name.Replace("(Clone)", ""));
        if (rows == null) { return; }
        foreach (var row in rows)
        {
            foreach (var ability in abilities)
            {
                if (!string.IsNullOrEmpty(ability.cloudName) && ability.cloudName == row.name)
                {
                    ability.ApplyCloudData(row);
                    ability.UpdateLevel();
                }
            }
        }
    }

    protected virtual void FixedUpdate()
    {
        if (useGravity)
        {
            if (cc != null)
            {
                cc.Move(Physics.gravity * Time.fixedDeltaTime);
            }
            else if (rb != null)
            {
                rb.velocity += Physics.gravity * Time.fixedDeltaTime;
            }
        }
    }

    public T GetAbility<T>() where T : Ability
    {
        foreach (var ability in abilities)
        {
            if (ability is T) { return (T)ability; }
        }
        return null;
    }

    public List<T> GetAbilities<T>() where T : Ability
    {
        var list = new List<T>();
        foreach (var ability in abilities)
        {
            if (ability is T) { list.Add((T)ability); }
        }
        return list;
    }

    /// <summary>
    /// Iterates over a copy: checkers add or remove themselves while handling a message.
    /// </summary>
    void HandToCheckers(Action<Ability> message)
    {
        foreach (var checker in collisionCheckers.ToArray())
        {
            message(checker);
        }
    }

    void OnControllerColliderHit(ControllerColliderHit hit) { HandToCheckers(c => c.AnimalOnControllerColliderHit(hit)); }
    void OnCollisionEnter(Collision col) { HandToCheckers(c => c.AnimalOnCollisionEnter(col)); }
    void OnCollisionStay(Collision col) { HandToCheckers(c => c.AnimalOnCollisionStay(col)); }
    void OnCollisionExit(Collision col) { HandToCheckers(c => c.AnimalOnCollisionExit(col)); }
    void OnTriggerEnter(Collider col) { HandToCheckers(c => c.AnimalOnTriggerEnter(col)); }
    void OnTriggerStay(Collider col) { HandToCheckers(c => c.AnimalOnTriggerStay(col)); }
    void OnTriggerExit(Collider col) { HandToCheckers(c => c.AnimalOnTriggerExit(col)); }

    protected virtual void OnDestroy()
    {
        if (mapMark) { Destroy(mapMark); }
    }
}
