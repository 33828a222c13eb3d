/*
 * Sets propertyName to the resource type's name before the base Start runs.
 */
using UnityEngine;

public class ResourceBinder : PropertyChanger {
    public Resource.Type type;

    // Use this for initialization
    void Start () {
        propertyName = type.ToString();
        base.Start();
    }
}
