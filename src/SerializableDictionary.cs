/*
 * A list of key-value pairs that the inspector can edit, looked up by key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TPair, TKey, TValue> where TPair : SerializablePair<TKey, TValue>
{
    [SerializeField] private List<TPair> pairs = new List<TPair>();

    public bool TryGetValue(TKey key, out TValue value)
    {
        foreach (TPair pair in pairs)
        {
            if (EqualityComparer<TKey>.Default.Equals(pair.key, key))
            {
                value = pair.value;
                return true;
            }
        }
        value = default(TValue);
        return false;
    }
}
