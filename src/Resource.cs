using System;
using UnityEngine;

/// <summary>
/// One amount of one resource. GUIResource.icons follows the order of Type.
/// </summary>
[Serializable]
public struct Resource
{
    public enum Type
    {
        Money,
        Gold,
        Happiness,
        Level
    }

    [SerializeField]
    private Type type;
    [SerializeField]
    private int value;

    public Resource(Type type, int value)
    {
        this.type = type;
        this.value = value;
    }

    public Type ResourceType { get { return type; } }
    public int Value { get { return value; } }
}
