/*
 * Exposes six SubscribableProperty signals that PropertyBinder finds by name. Each getter passes
 * its backing field to SubscribableProperty.CreateAndGet and writes the result back into that
 * field before returning it.
 */
using UnityEngine.Events.Properties;

/// <summary>
/// The signals that the scene joins to LevelController with PropertyBinder.
/// </summary>
public partial class GUIController
{
    /// <summary>
    /// The binder paths used in the scene, such as LastTapPosition or SignalRemoveBuilding, must
    /// match these property names.
    /// </summary>
    public SubscribableProperty LastTapPosition { get { return lastTapPosition = SubscribableProperty.CreateAndGet(lastTapPosition); } }
    public SubscribableProperty Commit { get { return commit = SubscribableProperty.CreateAndGet(commit); } }
    public SubscribableProperty SelectedBuilding { get { return selectedBuilding = SubscribableProperty.CreateAndGet(selectedBuilding); } }
    public SubscribableProperty StopBuild { get { return stopBuild = SubscribableProperty.CreateAndGet(stopBuild); } }
    public SubscribableProperty SignalRemoveBuilding { get { return removeBuilding = SubscribableProperty.CreateAndGet(removeBuilding); } }
    public SubscribableProperty SignalMoveBuilding { get { return moveBuilding = SubscribableProperty.CreateAndGet(moveBuilding); } }
}
