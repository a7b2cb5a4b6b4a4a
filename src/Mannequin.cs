using UnityEngine;

namespace CowsomizePlugin
{
    /// <summary>
    /// Animal model shown in the shop; mainCustomize puts the custom looks on it.
    /// </summary>
    public class Mannequin : MonoBehaviour
    {
        public CustomizeMaterialAbility mainCustomize;
    }
}
