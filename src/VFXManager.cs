/*
 * Loads every prefab under Resources/Prefabs/VFX into a name-keyed table at startup. PlayVFX then
 * spawns prefabs from it by name.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

/// <summary>
/// 特效管理器
/// </summary>
public class VFXManager : Singleton<VFXManager>
{
    //特效预制
    Dictionary<string, GameObject> PreVFXDic;

    public Dictionary<string, int> VFXNameIndex;

    protected override void PreInit()
    {
        PreVFXDic = new Dictionary<string, GameObject>();
        VFXNameIndex = new Dictionary<string, int>();

        // "Null" is reserved at index 0 with no prefab. Loaded effects take indices 1 to n in load
        // order, and a repeated name makes Add throw.
        PreVFXDic.Add("Null", null);
        VFXNameIndex.Add("Null",0);
        var Paths = Resources.LoadAll("Prefabs/VFX");
        Debug.Log("预读" + Paths.Length +"个特效。");
        for (int i = 0; i < Paths.Length; i++)
        {
            PreVFXDic.Add(Paths[i].name, Paths[i] as GameObject);
            VFXNameIndex.Add(Paths[i].name, i+1);
        }
        InitDotsHandler();
    }


    private void InitDotsHandler()
    {
       
    }
    /// <summary>
    /// 播放特效
    /// </summary>
    public GameObject PlayVFX(string name, Vector3 pos, quaternion rot, float scale = 1, params object[] args)
    {
        // A scale of zero or less falls back to 1. "Null" or an unknown name returns null without
        // spawning anything.
        scale = scale <= 0 ? 1 : scale;
        if (name != "Null" && PreVFXDic.ContainsKey(name))
        {
            var obj=GameObject.Instantiate(PreVFXDic[name], pos, (Quaternion)rot);
            obj.transform.localScale = Vector3.one * scale;
            return obj;
        }
        else
        {
            return null;
        }
    }
}
