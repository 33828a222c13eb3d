/*
 * Holds one integer count per Resource.Type in a serializable array whose slot order is the enum's
 * declaration order, so int indices and types map through Enum.GetValues. A write through either
 * indexer replaces the slot and raises a (type name, int) notification to subscribers, while
 * SneakModify and Clear change slots without one. Add, Subtract and Includes work slot by slot and
 * skip zero amounts, so a collection listing only a cost can be checked against the player's stock
 * and taken from it. The ICollection members treat the array as counts rather than as a set of
 * items.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.Events.Properties;

[Serializable]
public class ResourceCollection: IEnumerable<Resource>, ISubscribableProperty, INotifyPropertyChanged, ICollection<Resource>
{
	[SerializeField]
	[HideInInspector]
	private Resource[] resources;
	//------------------------------------------
	public ResourceCollection()
	{
		if(Resources == null)
			throw new InsufficientMemoryException("Unable to allocate ResourceCollection");
		_Construct();
    }
	//------------------------------------------
	public ResourceCollection(IEnumerable<Resource> counts)
	{
		// This constructor never calls _Construct; the first indexer write builds every slot
		// through the Resources getter.
		Resource[] res = counts.ToArray();
		for(int i=0; i<res.Length; ++i)
			this[res[i].ResourceType] = res[i].Value;
	}
	// -----------------------------------------
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
	//------------------------------------------
	public Resource.Type GetType(int i)
	{
		// Returns the type at position i in the enum's declaration order, the same order as the
		// slots.
		return (Resource.Type)Enum.GetValues(typeof(Resource.Type)).GetValue(i);
	}
	public int GetIndex(Resource.Type type)
	{
		return Enum.GetValues(typeof(Resource.Type))
            .Cast<Resource.Type>().ToList().IndexOf(type);
	}
	public int this[Resource.Type type]
	{
		get{
			// Looks up the slot by the type's position; each write notifies under the type's name.
			int ind = Enum.GetValues(typeof(Resource.Type))
                .Cast<Resource.Type>().ToList().IndexOf(type);
			return Resources[ind].Value;
		}
		set{
            int ind = Enum.GetValues(typeof(Resource.Type))
                .Cast<Resource.Type>().ToList().IndexOf(type);
            Resources[ind] = new Resource(type,value);
			NotifyPropertyChanged(type.ToString(),value);
		}
	}
	//------------------------------------------
	public Resource this[int type]
	{
		get{ return Resources[type]; }
		set
		{
			Resources[type] = value;
			// The property name is the enum name at that position, so it parses back to the same
			// type in subscribers, and the int goes with it as through the other indexer.
			NotifyPropertyChanged(Enum.GetNames(typeof(Resource.Type))[type],value.Value);
		}
	}
	//------------------------------------------
	public Resource[] Resources
	{
		get
		{
			// Builds all slots at zero on first use.
			if(resources == null)
				_Construct();
			return resources;
		}
	}
	//------------------------------------------
	public void SneakModify(Resource.Type t, int value)
	{
		// Writes straight to the array, so no subscriber hears this change.
		resources[GetIndex(t)] = new Resource(t,value);
	}
	//------------------------------------------
	private void _Construct()
	{
        // One slot per enum value, each starting at 0 with its own type.
        resources = new Resource[Enum.GetValues(typeof(Resource.Type)).Length];
		for(int i=0; i<resources.Length; ++i)
			resources[i] = new Resource((Resource.Type)Enum.GetValues(typeof(Resource.Type))
                .GetValue(i),0);
	}
	//------------------------------------------
	public void Multiply(float coef)
	{
		// Each count is scaled and truncated by the int cast, so 7 times 0.5 gives 3, and each
		// write notifies.
		for(int i=0;i<resources.Length;++i)
			this[i] = new Resource(this[i].ResourceType,(int)(this[i].Value*coef));
	}
	//------------------------------------------
	public bool Includes(ResourceCollection counts)
	{
		// Compares slot by slot and skips amounts of 0. For example, holding 5 gold covers a cost
		// of 3 gold and 0 of everything else, while any single shortfall gives false.
		for(int i=0;i<counts.Resources.Length;++i)
		{
			if(counts[i].Value == 0)
				continue;
			if(this[i].Value < counts[i].Value)
				return false;
		}
		return true;
	}
	//------------------------------------------
	public bool Excludes(ResourceCollection counts)
    {
        // True when this collection fits inside counts.
        return counts.Includes(this);
	}
    //------------------------------------------
    public bool HasKey(Resource.Type t)
    {
        return this[t]>0;
    }
	//------------------------------------------
	public void Subtract(ResourceCollection counts)
	{
		for(int i=0; i<counts.Resources.Length; ++i)
		{
			if(counts[i].Value == 0)
				continue;
			Resource r = this[i];
			// Clamped at 0, so taking 5 from 2 leaves 0; the write goes through the type indexer
			// and notifies.
			this[r.ResourceType] = Mathf.Max(0,r.Value - counts[i].Value);
		}
	}
	public void Add(ResourceCollection counts)
	{
		for(int i=0; i<counts.Resources.Length; ++i)
		{
			if(counts[i].Value == 0)
				continue;
			Resource r = this[i];
			this[r.ResourceType] = r.Value + counts[i].Value;
		}
	}

    //--------------------EVENTS-STUFF-INTERFACES------------
    [NonSerialized]
    OnPropertyChangedEventType _onChangeEvent;
    /// <summary>
    /// Not serialized, so it is created on first use, including after deserialization.
    /// </summary>
    public UnityEngine.Events.Properties.OnPropertyChangedEventType onChangeEvent
    {
        get
        {
            if (_onChangeEvent == null)
                _onChangeEvent = new OnPropertyChangedEventType();
            return _onChangeEvent;
        }
    }

    public void NotifyPropertyChanged(string propertyName)
    {
        // Only the overload with a value raises events; this one always throws.
        throw new NotImplementedException("Function call is restricted");
    }

    public void Subscribe(OnPropertyChangedActionType action)
    {
        onChangeEvent.AddListener((string s, object o) => action(s, o));
    }

    public void NotifyPropertyChanged(string propertyName, object value)
    {
        onChangeEvent.Invoke(propertyName, value);
    }

    public IEnumerator<Resource> GetEnumerator()
    {
        // Enumerates every slot, zeros included.
        return ((IEnumerable<Resource>)Resources).GetEnumerator();
    }

    public int Count
    {
        get
        {
            return resources.Length;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return false;
        }
    }

    public void Add(Resource item)
    {
        // Adds to the existing count instead of storing a separate item; a zero amount is ignored.
        if (item.Value == 0)
            return;
        this[item.ResourceType] += item.Value; 
    }

    public void Clear()
    {
        // Resets every slot to 0 without notifying subscribers.
        _Construct();
    }

    public bool Contains(Resource item)
    {
        // Membership means a positive count of that type, whatever the item's own amount.
        return this[item.ResourceType] > 0;
    }

    public void CopyTo(Resource[] array, int arrayIndex)
    {
        resources.CopyTo(array, arrayIndex);
    }

    public bool Remove(Resource item)
    {
        bool contains = Contains(item);
        // Removes the whole count of that type and reports whether it was positive before.
        this[item.ResourceType] = 0;
        return contains;
    }
}
