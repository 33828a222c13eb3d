/*
 * Contracts for property-change notification, where subscribers get the property name and its new
 * value.
 */
using UnityEngine;

namespace UnityEngine.Events.Properties{
	public delegate void OnPropertyChangedActionType (string arg0, object arg1);

	public interface ISubscribableProperty{
		void Subscribe (OnPropertyChangedActionType action);
	}

	public interface ISubscribablePropertyCollection {
		/// <summary>
		/// Subscribes to one property in the collection, chosen by its name.
		/// </summary>
		void Subscribe (string s, OnPropertyChangedActionType action);
	}

	public interface INotifyPropertyChanged: ISubscribableProperty{

		void NotifyPropertyChanged(string propertyName);
		void NotifyPropertyChanged(string propertyName, object value);
		OnPropertyChangedEventType onChangeEvent { get;}

	}



}//namespace
