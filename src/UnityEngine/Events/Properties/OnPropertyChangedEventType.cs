using System;

namespace UnityEngine.Events.Properties{
	/// <summary>
	/// Carries a property name and its new value.
	/// </summary>
	[Serializable]
	public class OnPropertyChangedEventType : UnityEvent<string, object>{
	}

}//namespace
