using System;

namespace UnityEngine.Events.Properties{
	/// <summary>
	/// A signal that PropertyBinder joins to a destination property.
	/// </summary>
	[Serializable]
	public class SubscribableProperty : INotifyPropertyChanged{

		[SerializeField]
		private OnPropertyChangedEventType changeEvent;

		public OnPropertyChangedEventType onChangeEvent{
			get{
				if(changeEvent == null)
					changeEvent = new OnPropertyChangedEventType();
				return changeEvent;
			}
		}

		public void Subscribe(OnPropertyChangedActionType action){
			onChangeEvent.AddListener((string s, object o) => action(s, o));
		}

		public void NotifyPropertyChanged(string propertyName){
			NotifyPropertyChanged(propertyName, null);
		}

		public void NotifyPropertyChanged(string propertyName, object value){
			onChangeEvent.Invoke(propertyName, value);
		}

		/// <summary>
		/// Returns p, or a new property when p is null, for callers that cache theirs lazily.
		/// </summary>
		public static SubscribableProperty CreateAndGet(SubscribableProperty p){
			if(p == null)
				p = new SubscribableProperty();
			return p;
		}
	}

}//namespace
