/*
 * Maps key pairs to values by nesting a T2-to-T3 dictionary under each T1 key. Reading the indexer
 * adds an empty inner dictionary for an unseen key, but the two-key ContainsKey never adds.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    /// <summary>
    /// Getter only, so values are stored through the returned inner dictionary, as in d[a][b] = c.
    /// </summary>
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
            {
                Add(key, new Dictionary<T2, T3>());
            }

            Dictionary<T2, T3> val;
            TryGetValue(key, out val);
            return val;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> val;
        TryGetValue(key1, out val);

        if (val == null)
        {
            return false;
        }
        else
        {
            return val.ContainsKey(key2);
        }
    }
}
