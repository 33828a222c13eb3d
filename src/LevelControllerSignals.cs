using UnityEngine.Events.Properties;

/// <summary>
/// The signals that the scene joins to GUIController with PropertyBinder.
/// </summary>
public partial class LevelController
{
    public SubscribableProperty SelectedBuilding { get { return selectedBuilding = SubscribableProperty.CreateAndGet(selectedBuilding); } }
    public SubscribableProperty CommitSuccesfull { get { return commitSuccesfull = SubscribableProperty.CreateAndGet(commitSuccesfull); } }
}
