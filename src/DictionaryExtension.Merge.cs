/*
 * Provides two dictionary helpers. TryGet (in DictionaryExtension.cs) returns the value, or the
 * type's default when the key is missing. MergeDictionary2 copies from second only the keys first
 * lacks, so first keeps its value when both have a key.
 */
using System.Collections.Generic;

public static partial class DictionaryExtension
{
    public static Dictionary<Tkey, Tvalue> MergeDictionary2<Tkey, Tvalue>(this Dictionary<Tkey, Tvalue> first, Dictionary<Tkey, Tvalue> second)
    {
        // A null first is replaced by a new dictionary, so callers must use the return value.
        if (first == null)
        {
            first = new Dictionary<Tkey, Tvalue>();
        }
        if (second == null)
        {
            return first;
        }
        foreach (var kv in second)
        {
            if (!first.ContainsKey(kv.Key))
            {
                first.Add(kv.Key, kv.Value);
            }
        }
        return first;
    }
}
