/*
 * The OnEnable body is empty, so enabling this component does nothing.
 */
using UnityEngine;

public class CheckIOS : MonoBehaviour
{
    void OnEnable()
    {
    }

}
