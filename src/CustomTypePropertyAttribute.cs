/*
 * Tags a field with a System.Type, kept in the public type field.
 */
using System;
using UnityEngine;

public class CustomTypePropertyAttribute : PropertyAttribute
{
    public Type type;
    public CustomTypePropertyAttribute(Type t)
    {
        type = t;
    }
}
