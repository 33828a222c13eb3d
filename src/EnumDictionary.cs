using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// used internally by the EnumDictionary to make its GetEnumerator method GC friendly
/// </summary>
public class EnumDictionaryEnumerator<EnumType, ValueType> : 
    IEnumerator, 
    IEnumerator<ValueType>
{
    /// <summary>
    /// local copy of the enum dictionary to iterate over
    /// </summary>
    private Dictionary<EnumType, ValueType> collection = null;

    /// <summary>
    /// dictionary enumerator to handle calls to MoveNext and Reset
    /// </summary>
    private Dictionary<EnumType, ValueType>.Enumerator enumerator = default(Dictionary<EnumType, ValueType>.Enumerator);

    /// <summary>
    /// ctor 
    /// </summary>
    public EnumDictionaryEnumerator(Dictionary<EnumType, ValueType> d)
    {
        // Keeps the source dictionary so Reset can restart by taking a new enumerator.
        this.collection = d;
        this.enumerator = d.GetEnumerator();
    }

    /// <summary>
    /// The non-generic Current returns the whole boxed KeyValuePair, while the typed Current
    /// returns only the value.
    /// </summary>
    object IEnumerator.Current
    {
        get { return this.enumerator.Current; }
    }

    /// <summary>
    /// Box free typed current getter
    /// </summary>
    public ValueType Current
    {
        get { return this.enumerator.Current.Value; }
    }

    /// <summary>
    /// clean up the enumerator
    /// </summary>
    public void Dispose()
    {
        this.enumerator.Dispose();
    }

    /// <summary>
    /// Box free MoveNext implementation
    /// </summary>
    public bool MoveNext()
    {
        return this.enumerator.MoveNext();
    }

    /// <summary>
    /// reset the enumerator
    /// </summary>
    public void Reset()
    {
        this.enumerator = collection.GetEnumerator();
    }
}


/// <summary>
/// GC friendly dictionary
/// </summary>
[System.Serializable]
public partial class EnumDictionary<EnumType, ValueType> :
        IEnumerable,
        IEnumerable<ValueType>,
        IEnumerable<KeyValuePair<EnumType, ValueType>>,
        ISerializationCallbackReceiver,
        ISerializable
        where ValueType : System.IComparable, new()
{
    /// <summary>
    /// The dictionary is not serialized by Unity. Resource_counts is the serialized field and is
    /// never synced with it here.
    /// </summary>
    [System.NonSerialized]
    private Dictionary<EnumType, ValueType> dictionary = null;
    public List<ValueType> resource_counts;

    /// <summary>
    /// The enumerators read the field directly and not through Base, so they throw when nothing has
    /// created the dictionary yet.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.dictionary.GetEnumerator();
    }

    IEnumerator<KeyValuePair<EnumType, ValueType>> IEnumerable<KeyValuePair<EnumType, ValueType>>.
        GetEnumerator()
    {
        return this.dictionary.GetEnumerator();
    }

    public void Add(object r)
    {
        throw new System.ArgumentException("Adding object of type is unallowed");
    }

    public Dictionary<EnumType, ValueType> Base
    {
        get
        {
            if (this.dictionary == null)
            {
                this.dictionary = new Dictionary<EnumType, ValueType>();
            }
            return this.dictionary;
        }
        set
        {
            this.dictionary = value;
        }
    }

    public int Count { get { return Base.Count; } }
    public bool IsReadOnly { get { return false; } }

    /// <summary>
    /// Index order follows the dictionary's enumeration order, and each access copies the
    /// dictionary into a list, which is O(n).
    /// </summary>
    public ValueType this[int index]
    {
        get
        {
            return Base.ToList()[index].Value;
        }
        set
        {
            var key = Base.ToList()[index].Key;
            Base[key] = value;
        }
    }

    public IEnumerator<ValueType> GetEnumerator()
    {
        return new EnumDictionaryEnumerator<EnumType, ValueType>(this.dictionary);
    }

    public int IndexOf(ValueType item)
    {
        return Base.Values.ToList().IndexOf(item);
    }

    /// <summary>
    /// Values from index on move one key further in EnumType declaration order; Add puts the item
    /// after the last one.
    /// </summary>
    public void Insert(int index, ValueType item)
    {
        List<ValueType> values = Base.Values.ToList();
        values.Insert(index, item);
        System.Array keys = System.Enum.GetValues(typeof(EnumType));
        for (int i = values.Count - 1; i >= index; i--)
            Base[(EnumType)keys.GetValue(i)] = values[i];
    }

    public void RemoveAt(int index)
    {
        Base.Remove(Base.ToList()[index].Key);
    }

    public void Clear() { Base.Clear(); }
    public bool Contains(ValueType item)
    {
        return Base.ContainsValue(item);
    }

    public void CopyTo(ValueType[] array, int arrayIndex)
    {
        Base.Values.CopyTo(array, arrayIndex);
    }

    public bool Remove(ValueType item)
    {
        if (!Contains(item))
            return false;
        return Base.Remove(Base.First(x => x.Value.Equals(item)).Key);
    }

    public void Add(ValueType item)
    {
        Insert(Count, item);
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
    }
}
