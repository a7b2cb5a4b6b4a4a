/*
 * Tests how an ability's active state follows its activators and deactivators. Load builds the
 * scene: an attack ability with no button is active from the start, while the goat's eat ability
 * waits for a food activator. A deactivator switches the ability off even while the activator
 * remains. Endurance regeneration is checked both while the ability is on and after it is switched
 * off.
 */
using UnityEngine;
using Xunit;

public class AbilityTests : World
{
    [Fact]
    public void ActivatorsAndDeactivatorsSwitchAbilitiesAsASceneHoldsThem()
    {
        Bot bot = null;
        EatAbility eat = null;
        Endurance endurance = null;
        GameObject food = null;
        AttackAbility buttonless = null;
        Load(() =>
        {
            buttonless = Scenes.Ability<AttackAbility>(Scenes.Animal<Player>("Wolf", 0, Vector3.one * 9));
            bot = Scenes.Animal<Bot>("Goat", 0, Vector3.zero);
            eat = Scenes.Ability<EatAbility>(bot);
            eat.triggerCollider = Scenes.Trigger(bot);
            endurance = Scenes.Ability<Endurance>(bot);
            endurance.baseRegeneration = 10;
            food = Scenes.Go("Grass", null, typeof(Food));
        });
        // The eat ability and its game object both start off, because no activator has been added
        // yet.
        Assert.False(eat.active);
        Assert.False(eat.gameObject.activeSelf);
        Assert.True(buttonless.active);

        eat.AddActivator(food);
        Assert.True(eat.active);
        Assert.True(eat.gameObject.activeSelf);
        eat.AddDeactivator(bot);
        Assert.False(eat.active);
        Assert.False(eat.gameObject.activeSelf);
        eat.RemoveDeactivator(bot);
        Assert.True(eat.active);

        // Eat stays active through the frame in which the food is destroyed, and it turns off only
        // on the following frame.
        Object.Destroy(food);
        Host.Frame();
        Assert.True(eat.active);
        Host.Frame();
        Assert.False(eat.active);

        // Endurance regenerates 10 per second here, so one second takes 50 to 60; after a
        // deactivator switches endurance off, another second leaves it at 60.
        endurance.Value = 50;
        Host.Run(1);
        Assert.Equal(60, endurance.Value, 1);
        endurance.AddDeactivator(bot);
        Host.Run(1);
        Assert.False(endurance.active);
        Assert.Equal(60, endurance.Value, 1);
    }
}
