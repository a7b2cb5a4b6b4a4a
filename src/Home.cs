using UnityEngine;

namespace HomeSurvival2
{
    /// <summary>
    /// A home where the player breeds; children and eggs appear at spawnObjectsTarget.
    /// </summary>
    public class Home : MonoBehaviour
    {
        public Transform spawnObjectsTarget;
    }
}
