/*
 * Holds movement logic shared by animal movers. On each Act it sets moveDirection from the
 * joystick for the player's animal or from bot logic otherwise, then calls the subclass's Move and
 * blends the animators' moveForward and rotate floats. Speed factors are stored per source object
 * and multiplied together into speedMultiplier. Each frame, Update divides the distance moved
 * since the last frame by refreshTime and uses that to start, resume or pause a looping move
 * sound.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Базовая абилка, которая отвечает за перемещение животного.
/// </summary>    
[TargetRefresh(refreshType = RefreshMask.FixedUpdate)]
public abstract class BaseMoveAbility : PassiveAbility
{
    [Header("Base Move")]
    public Vector3 moveDirection;
    public AudioClip moveSound;
    private Audio moveSoundAudio;
    private float velocity;
    private Vector3 lastPosition;
    /// <summary>
    /// Hides the inherited transform property with a field cached in AbilityAwake, so code in this
    /// class reads the field.
    /// </summary>
    private new Transform transform;
    protected PathFindAbility pathFindAbility;
    /// <summary>
    /// На какое число домножается скорость.
    /// </summary>
    public float speedMultiplier
    {
        get;
        private set;
    }

    protected Dictionary<UnityEngine.Object, float> multipliersDictionary;

    /// <summary>
    /// Модификатор скорости передвижения.
    /// </summary>
    public float moveSpeed = 1;
    /// <summary>
    /// Модификатор скорости разворота
    /// </summary>
    public float rotateSpeed = 90f;

    public override void AbilityAwake()
    {
        // Cached before base.AbilityAwake so the field is ready before any inherited setup.
        transform = base.transform;
        base.AbilityAwake();
        multipliersDictionary = new Dictionary<Object, float>();
        speedMultiplier = 1;
        if (!playerAbility)
        {
            // Only bots get PathFindAbility; for the player's animal it stays null.
            pathFindAbility = GetAbility<PathFindAbility>();
        }
    }

    public void AddMultiplier(Object source, float multiplier)
    {
        // Adding the same source again replaces its factor instead of stacking it. The product is
        // rebuilt from scratch each time, so factors 0.5 and 2 give 1, and a source cancels its
        // effect by setting 1.
        if (multipliersDictionary.ContainsKey(source))
        {
            multipliersDictionary[source] = multiplier;
        }
        else
        {
            multipliersDictionary.Add(source, multiplier);
        }
        speedMultiplier = 1;
        foreach (var item in multipliersDictionary)
        {
            speedMultiplier *= item.Value;
        }
    }

    public override void Act()
    {
        base.Act();
        if (playerAbility)
        {
            CastPlayerJoystick();
        }
        else
        {
            CastBotMovement();
        }
        Move();
        UpdateAnimator();
    }
    /// <summary>
    /// Определяется в дочерних классах. Задает направление передвижения для игрока
    /// </summary>
    protected abstract void CastPlayerJoystick();

    /// <summary>
    /// Определяется в дочерних классах. Задает направление передвижения для бота
    /// </summary>
    protected abstract void CastBotMovement();
    /// <summary>
    /// Определяется в дочерних классах. Задает движение для анимации
    /// </summary>
    protected abstract void Move();
    protected virtual void UpdateAnimator()
    {
        float xDirAbs = Mathf.Abs(moveDirection.x);
        // Blends moveForward toward moveDirection.z at rate Time.deltaTime*12. When |x| > 0.3 the
        // blend aims at z + 0.3 instead, so an animal turning in place (z = 0) settles at
        // moveForward 0.3.
        float kick = xDirAbs > 0.3f ? 0.3f : 0;
        foreach (var anim in animal.animators)
        {
            var targetFloat = Mathf.Lerp(anim.GetFloat("moveForward") - kick, moveDirection.z, Time.deltaTime * 12);
            if (Mathf.Abs(targetFloat + kick) > 0.1f)
            {
                anim.SetFloat("moveForward", targetFloat + kick);
            }
            else
            {
                // Once the blended value is within 0.1 of zero it is replaced by x, so a standing
                // animal's moveForward follows its turn input.
                anim.SetFloat("moveForward", moveDirection.x);
            }
            anim.SetFloat("rotate", moveDirection.x);
        }
    }

    protected virtual void Update()
    {
        if (moveSound != null)
        {
            velocity = Vector3.Distance(lastPosition, animal.animalTransform.position) / refreshTime;
            if (velocity > 0.8f)
            {
                // The looping sound is started lazily and started again if its AudioSource is
                // gone; otherwise it is only paused and resumed.
                if (moveSoundAudio == null || moveSoundAudio.audioSource == null)
                {
                    var soundID = SoundManager.PlaySound(moveSound, 1, true, animal.animalTransform);
                    moveSoundAudio = SoundManager.GetSoundAudio(soundID);
                }
                if (moveSoundAudio.paused)
                {
                    moveSoundAudio.Resume();
                }
            }
            else if (velocity < 0.3f)
            {
                if (moveSoundAudio != null && moveSoundAudio.audioSource != null)
                {
                    moveSoundAudio.Pause();
                }

            }

        }
        // Stored on every frame, even without a sound, so the next Update measures one frame of
        // movement.
        lastPosition = animal.animalTransform.position;
    }
}
