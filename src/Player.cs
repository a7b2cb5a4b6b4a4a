using UnityEngine;

/// <summary>
/// The animal the player controls.
/// </summary>
public class Player : Animal
{
    public static Player Instance;
    /// <summary>
    /// Written by the input: x turns, y moves.
    /// </summary>
    public Vector2 Joystick;

    protected override void Awake()
    {
        // Set first: abilities compare their animal with Player.Instance in AbilityAwake.
        Instance = this;
        base.Awake();
    }
}
