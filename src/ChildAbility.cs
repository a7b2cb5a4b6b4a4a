using UnityEngine;

namespace HomeSurvival2
{
    /// <summary>
    /// Active while the animal is a child. A born child keeps its parent's MakeChildAbility
    /// deactivated until it grows up or is destroyed.
    /// </summary>
    public class ChildAbility : PassiveAbility
    {
        public Home home;
        public Animal parentFemale;
        public ParentAbility parent;

        AgeAbility ageAbility;
        bool wasChild;
        bool released;

        public override void AbilityAwake()
        {
            base.AbilityAwake();
            ageAbility = GetAbility<AgeAbility>();
        }

        protected override void CheckState()
        {
            base.CheckState();
            active = active && ageAbility.age == Age.Child;
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            wasChild = true;
        }

        protected override void OnDeactivate()
        {
            base.OnDeactivate();
            // This also runs when the object is only disabled, and twice for one change; only the
            // first call after growing up counts.
            if (wasChild && ageAbility.age == Age.Adult)
            {
                wasChild = false;
                ReleaseParent();
                if (GamePrefabs.Instance != null && GamePrefabs.Prefabs.childGrowUpParticles != null)
                {
                    var particles = GamePrefabs.Prefabs.childGrowUpParticles;
                    Instantiate(particles, animal.animalTransform.position, particles.transform.rotation);
                }
            }
        }

        void OnDestroy()
        {
            ReleaseParent();
        }

        void ReleaseParent()
        {
            if (!released && parent != null)
            {
                var makeChild = parent.GetAbility<MakeChildAbility>();
                if (makeChild != null)
                {
                    makeChild.RemoveDeactivator(this);
                }
            }
            released = true;
        }
    }
}
