/*
 * Serializable reference to a named property on a component, read and written through reflection.
 * Source is the component reflected on and Path is the property name, while DataContext is only
 * null-checked and used in log messages. Type, the Value getter and the Value setter each return
 * null or do nothing when a part is missing. When the lookup or call fails, they log instead of
 * throwing.
 */
using System;
using System.Reflection;
using UnityEngine;

using Object = UnityEngine.Object;

[Serializable]
public class Property
{
    [SerializeField]
    public GameObject DataContext;

    [SerializeField]
    public Component Source;

    [SerializeField]
    public string Path;

    public System.Type Type
    {
        get
        {
            // A Path that names no public property makes GetProperty return null, so the next
            // access throws and ends in the catch.
            if (DataContext == null || Source == null || Path == string.Empty) return null;

            try
            {
                return Source.GetType().GetProperty(Path).PropertyType;
            }
            catch (System.Exception)
            {
                Debug.LogWarning("Unable to obtain Property Type '" + DataContext.name +
                                 "->" + Source.GetType().ToString() + "->" + Path + "'");
                return null;
            }
        }
    }

    public object Value
    {
        get
        {
            if (DataContext == null || Source == null || Path == string.Empty) return null;

            try
            {
                // Needs a public getter: for a write-only or non-public getter, GetGetMethod
                // returns null and the call ends in the warning.
                return Source.GetType().GetProperty(Path).GetGetMethod().Invoke(Source, null);
            }
            catch (System.Exception)
            {
                Debug.LogWarning("Unable to obtain Property '" + DataContext.name +
                                 "->" + Source.GetType().ToString() + "->" + Path + "'");
                return null;
            }
        }
        set
        {
            if (DataContext == null || Source == null || Path == string.Empty) return;

            try
            {
                // No conversion happens here, so callers convert first. A value of the wrong type
                // makes Invoke throw, which is logged as an error and then a warning.
                Source.GetType().GetProperty(Path).GetSetMethod().Invoke(Source, new []{value});
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message);
                Debug.LogWarning("Unable to set Property '" + DataContext.name +
                                 "->" + Source.GetType().ToString() + "->" + Path + "'");
            }
        }
    }
}
