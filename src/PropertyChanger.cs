/*
 * Listens for one named property on a subscribable collection and copies each new value into a
 * reflected Property, converted to that property's type. The holder casts its serialized Object to
 * ISubscribablePropertyCollection only when Init runs, so its property stays null until then.
 */
using UnityEngine;
using UnityEngine.Events.Properties;

[System.Serializable]
public class SubscribablePropertyCollectionHolder
{
    [SerializeField]
    public Object Source;

    ISubscribablePropertyCollection collection;
    public ISubscribablePropertyCollection property
    {
        get { return collection; }
    }

    public void Init()
    {
        collection = Source as ISubscribablePropertyCollection;
    }
}

public class PropertyChanger : MonoBehaviour
{
    public Property property;
    public string propertyName;

    public SubscribablePropertyCollectionHolder e;

    protected void Start()
    {
        e.Init();
        // When Source is not such a collection, nothing is subscribed and the component stays
        // idle.
        if (e.property == null) return;

        e.property.Subscribe(propertyName, (s, o) =>
        {
            try
            {
                System.Type t = property.Type;
                // Conversion or assignment failures are caught and logged here, so the exception
                // does not leave the handler.
                property.Value = System.Convert.ChangeType(o, t);
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.Message);
            }
        });
    }
}
