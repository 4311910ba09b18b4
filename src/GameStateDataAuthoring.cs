/*
 * Converts a GameObject into an entity holding GameStateData. Convert copies the Inspector state
 * and five level-progress values field by field.
 */
using System;
using Unity.Entities;
using UnityEngine;

/// <summary>
/// 游戏状态数据
/// </summary>
[DisallowMultipleComponent]
internal class GameStateDataAuthoring : MonoBehaviour, IConvertGameObjectToEntity
{
    public GameState state;
    /// <summary>
    /// HideInInspector hides these fields in the editor but they stay serialized, so earlier saved
    /// values still reach Convert. On a freshly added component they convert as false and 0.
    /// </summary>
    [UnityEngine.HideInInspector]
    public bool isOnCreateLevel;
    [UnityEngine.HideInInspector]
    public int curMapIndex;
    [UnityEngine.HideInInspector]
    public int curLevelDeadCount;
    [UnityEngine.HideInInspector]
    public int curLevelKillCount;
    [UnityEngine.HideInInspector]
    public int curLevelGetBuild;
    
    public void Convert(Entity entity, EntityManager dstManager, GameObjectConversionSystem conversionSystem)
    {
        GameStateData dataAuthoring = new GameStateData();
        dataAuthoring.state = state;
        dataAuthoring.isOnCreateLevel = isOnCreateLevel;
        dataAuthoring.curMapIndex = curMapIndex;
        dataAuthoring.curLevelDeadCount = curLevelDeadCount;
        dataAuthoring.curLevelKillCount = curLevelKillCount;
        dataAuthoring.curLevelGetBuild = curLevelGetBuild;
        dstManager.AddComponentData(entity,dataAuthoring);
    }
}
