/*
 * A key and a value that the inspector can edit.
 */
using System;

[Serializable]
public class SerializablePair<TKey, TValue>
{
    public TKey key;
    public TValue value;
}
