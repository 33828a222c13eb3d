/*
 * Forwards each change of a SubscribableProperty to another component's property. Start subscribes
 * to the property that source points at, and each notification converts the value to the
 * destination's type and writes it.
 */
using UnityEngine;
using UnityEngine.Events.Properties;

public class PropertyBinder : MonoBehaviour
{
    [CustomTypeProperty(typeof(SubscribableProperty))]
    public Property source;
    public Property destination;
    // Use this for initialization
    void Start()
    {
        (source.Value as SubscribableProperty)
                .Subscribe(Set);
    }

    /// <summary>
    /// The notification name is ignored. Example: an int 5 bound to a string property becomes "5",
    /// while a value ChangeType cannot convert is logged and not written.
    /// </summary>
    void Set(string s, object o)
    {
        try
        {
            destination.Value = System.Convert.ChangeType(o, destination.Type);
        }
        catch (System.Exception)
        {
            Debug.LogError("Unable to convert '" + o + "' to '" + destination.Type + "'.");
        }
    }
}
