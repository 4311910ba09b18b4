/*
 * Holds a panel's type and path from serialized data; after loading, panelTypeString is parsed
 * into panelType, which throws if it names no UIPanelType member.
 */
using System;
using UnityEngine;

/// <summary>
/// UI的相关信息
/// </summary>
[Serializable]
public class UIPanelInfo : ISerializationCallbackReceiver
{
    [NonSerialized]
    public UIPanelType panelType;
    public string panelTypeString;
    public string path;

    // 把我们的字符串，转为我们的类型数据
    public void OnAfterDeserialize()
    {
        UIPanelType type = (UIPanelType)Enum.Parse(typeof(UIPanelType), panelTypeString);
        panelType = type;
    }

    public void OnBeforeSerialize()
    {

    }
}
