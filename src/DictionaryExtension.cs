/*
 * Adds a TryGet extension to Dictionary. It returns the stored value for a key, or the type's
 * default (null or 0) instead of throwing when the key is missing.
 */
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;

public static partial class DictionaryExtension
{
    /// <summary>
    /// 按key取值
    /// </summary>
    /// <returns>返回泛型参数2,如果该key不存在,返回default </returns>
    public static TValue TryGet<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key)
    {
        if (dict.TryGetValue(key, out TValue value))
        {
            return value;
        }
        else
        {
            //安静的返回,不抛出异常
            return default;
        }
    }
}
