using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the dictionary in resource_counts, one value for each EnumType value in declaration order.
/// </summary>
public partial class EnumDictionary<EnumType, ValueType>
{
    public void OnBeforeSerialize()
    {
        resource_counts = new List<ValueType>();
        foreach (EnumType key in Enum.GetValues(typeof(EnumType)))
        {
            ValueType value;
            if (!Base.TryGetValue(key, out value))
                value = new ValueType();
            resource_counts.Add(value);
        }
    }

    public void OnAfterDeserialize()
    {
        Base = new Dictionary<EnumType, ValueType>();
        Array keys = Enum.GetValues(typeof(EnumType));
        for (int i = 0; i < keys.Length && i < resource_counts.Count; i++)
            Base[(EnumType)keys.GetValue(i)] = resource_counts[i];
    }
}
