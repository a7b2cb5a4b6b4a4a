using System.Collections;
using UnityEngine;

namespace HomeSurvival2
{
    /// <summary>
    /// The animal's age; a child becomes an adult growTime seconds after Set(Age.Child).
    /// </summary>
    public class AgeAbility : PassiveAbility
    {
        public Age age = Age.Adult;
        public float growTime = 60;

        Coroutine growCoroutine;

        public void Set(Age age)
        {
            this.age = age;
            if (growCoroutine != null)
            {
                StopCoroutine(growCoroutine);
                growCoroutine = null;
            }
            if (age == Age.Child)
            {
                growCoroutine = StartCoroutine(GrowUp());
            }
            else
            {
                // The deactivator makes the ChildAbility check the new age.
                var child = GetAbility<ChildAbility>();
                if (child != null)
                {
                    child.AddDeactivator(this);
                }
            }
        }

        IEnumerator GrowUp()
        {
            yield return new WaitForSeconds(growTime);
            growCoroutine = null;
            Set(Age.Adult);
        }
    }
}
