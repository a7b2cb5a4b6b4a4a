/*
 * Asset that stores prefab references and settings, read by other code through
 * GamePrefabs.Prefabs. DestroyManager casts against onDeathFallLayerMask when objects fall.
 * GamePrefabs fills carPoints from the children of carPointsContainer at scene start, so the asset
 * changes at runtime.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// Sets the default asset file name and the editor Create menu entry.
/// </summary>
[CreateAssetMenu(fileName = "GamePrefabs", menuName = "Game prefabs")]
public class GamePrefabsSO : ScriptableObject
{
    // _different kinds of prefabs_
    [Prefix("Префабы союзников", null, PrefixAttribute.PrefixType.Show)]
    [RequiredAbility(typeof(GetAllysAbility), typeof(SpawnAlliesAbility), typeof(MakeChildAbility))]
    public Bot[] allies;

    [Prefix("Партиклы создания детей", null, PrefixAttribute.PrefixType.Show)]
    [RequiredAbility(typeof(MakeChildAbility))]
    public GameObject makeChildParticles;

    [Prefix("Префаб яйца", null, PrefixAttribute.PrefixType.Show)]
    [RequiredAbility(typeof(MakeChildAbility))]
    public GameObject egg;

    [Prefix("Партиклы роста детей", null, PrefixAttribute.PrefixType.Show)]
    public GameObject childGrowUpParticles;

    [Prefix("Использовать кровь", null, PrefixAttribute.PrefixType.Show)]
    public bool useBlood;

    [Prefix("Партиклы крови", null, PrefixAttribute.PrefixType.Show)]
    public GameObject[] bloodParticles;

    [Prefix("Метка карты", null, PrefixAttribute.PrefixType.Show)]
    public GameObject mapMark;

    [Prefix("Камера для магазина", null, PrefixAttribute.PrefixType.Show)]
    public GameObject mannequinCamera;

    [Prefix("Бар здоровья противников", null, PrefixAttribute.PrefixType.Show)]
    public Canvas canvasHealthBar;

    // _layers_
    [Prefix("Маска для падений объектов", null, PrefixAttribute.PrefixType.Show)]
    public LayerMask onDeathFallLayerMask;

    // _points for car_
    [Prefix("Контейнер вейпоинтов автомобилей", null, PrefixAttribute.PrefixType.Show)]
    public Transform carPointsContainer;
    /// <summary>
    /// Overwritten at scene start whenever carPointsContainer is set.
    /// </summary>
    public Transform[] carPoints;
}
