using System;

[Prefix("Здоровье", "Health")]
public class Health : StatAbility
{
    public Action<Health, string> Death;

    /// <summary>
    /// Lowers Value by amount; true only when this hit killed.
    /// </summary>
    public bool ApplyDamage(UnityEngine.Object source, string sourceName, float amount)
    {
        var wasAlive = Value > 0;
        Value -= amount;
        if (!wasAlive || Value > 0) { return false; }
        Die(sourceName);
        return true;
    }

    void Die(string sourceName)
    {
        if (Death != null) { Death(this, sourceName); }
        if (animal is Player)
        {
            LANRIDOR.GameManager.Instance.Lose();
        }
        else if (animal is Bot)
        {
            animal.enabled = false;
            // The body falls to the ground, lies 5 seconds, then sinks.
            DestroyManager.Destroy(animal.gameObject, 5f, true);
        }
    }

    public void Resurrect()
    {
        Value = maxValue;
    }
}
