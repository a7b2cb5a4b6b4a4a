/*
 * Keeps one scene-wide instance that turns on the interface group matching interfaceType and turns
 * off every other group. In the editor, validation labels each group with its type and previews
 * the selection unless the type is Any. At runtime, Any falls back to Classic before the groups
 * are applied.
 */
using CowsomizePlugin;
using HomeSurvival2;
using UnityEngine;

public class InterfaceChanger : MonoBehaviour
{
    public InterfaceTypes interfaceType;
    public InterfaceElements[] interfaces;

    public static InterfaceChanger Instance { get; private set; }


    private void OnValidate()
    {
        foreach(var item in interfaces)
        {
            item.name = item.interfaceName.ToString();
        }
        if (interfaceType != InterfaceTypes.Any)
        {
            Init();
        }
    }
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            if (interfaceType == InterfaceTypes.Any)
            {
                interfaceType = InterfaceTypes.Classic;
            }

            Init();
        }
        else
        {
            // A second copy destroys its whole game object, so Instance keeps pointing at the
            // first one.
            Destroy(gameObject);
        }
    }
    void Init()
    {
        for (int i = 0; i < interfaces.Length; i++)
        {
            if (interfaces[i].interfaceName == interfaceType)
            {
                interfaces[i].SetElementsActive(true);
            }
            else
            {
                interfaces[i].SetElementsActive(false);
            }
        }
    }

}
