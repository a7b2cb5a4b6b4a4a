/*
 * Keeps a run's records for the player. Start subscribes to kills from JumpAttackAbility and
 * births from MakeChildAbility, each only if present, and Update adds walked distance every frame.
 * Player.Instance must exist by the time Start and Update run.
 */
using HomeSurvival2;
using UnityEngine;

/// <summary>
/// The player's records of a run: metres walked, kills with their reward, children born.
/// </summary>
public class RecordsCounter : MonoBehaviour
{
    private static RecordsCounter instance;
    public static RecordsCounter Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<RecordsCounter>();
            }
            return instance;
        }
    }

    public float meters;
    public int killedAnimals;
    public float killedReward;
    public float rewardPerKill = 10;
    public int spawnedAnimals;

    Vector3 lastPosition;

    void Start()
    {
        var jumpAttack = Player.Instance.GetAbility<JumpAttackAbility>();
        if (jumpAttack != null)
        {
            jumpAttack.Kill += OnKill;
        }
        var makeChild = Player.Instance.GetAbility<MakeChildAbility>();
        if (makeChild != null)
        {
            makeChild.ChildBorn += OnChildBorn;
        }
        // Seeding from the current position keeps the first Update from adding the distance from
        // the world origin.
        lastPosition = Player.Instance.animalTransform.position;
    }

    void Update()
    {
        // Only the ground distance counts, so jumps and falls add nothing.
        var position = Player.Instance.animalTransform.position;
        meters += Vector3.Distance(position.XZ(), lastPosition.XZ());
        lastPosition = position;
    }

    void OnKill(Animal killed)
    {
        killedAnimals++;
        // The reward is read at each kill: three kills at rewardPerKill 10 give killedReward 30.
        killedReward += rewardPerKill;
    }

    void OnChildBorn(ChildAbility child)
    {
        spawnedAnimals++;
    }
}
