/*
 * Graphic subclass with no rendering overrides; its private method is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyCanvasRenderer : Graphic
{
    private void Test()
    {
    }

}
