/*
 * The OnEnable body is empty, so enabling this component does nothing.
 */
using UnityEngine;

public class CheckAmazon : MonoBehaviour
{

    void OnEnable()
    {
    }
}
