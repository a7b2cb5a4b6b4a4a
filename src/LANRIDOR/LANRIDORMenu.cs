/*
 * Empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;

namespace LANRIDOR {
    public class LANRIDORMenu : MonoBehaviour {

    }
}
