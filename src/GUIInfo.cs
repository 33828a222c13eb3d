/*
 * Fills a building info panel with an icon, a name, and the cost, onPress and onBuild resource
 * rows, each drawn by GUIResource. Show activates the panel before filling it, and the overload
 * with an action also rebinds the commit button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GUIInfo : MonoBehaviour
{
    public GUIResource resourceProvider;
    public GameObject costs;
    public GameObject provides;
    public GameObject providesOnBuild;
    public GameObject elementRecord;
    public Button commit;

    public Text name;
    public Image icon;

    public void Show(Building data)
    {
        gameObject.SetActive(true);
        Init(data);
    }

    public void Show(Building data, UnityAction action)
    {
        gameObject.SetActive(true);
        Init(data, action);
    }

    /// <summary>
    /// Each part is optional: a missing icon, name or row target is skipped. Without an
    /// elementRecord template no resource rows are drawn at all. GUIResource.Set leaves out
    /// zero-valued resources.
    /// </summary>
    public void Init(Building data)
    {
        if (icon)
            icon.sprite = data.icon;
        if (name)
            name.text = data.data.buildingName;
        if (elementRecord == null)
            return;
        if (costs)
            resourceProvider.Set(elementRecord, costs, data.data.baseProperties.cost);
        if (provides)
            resourceProvider.Set(elementRecord, provides, data.data.baseProperties.onPress);
        if (providesOnBuild)
            resourceProvider.Set(elementRecord, providesOnBuild, data.data.baseProperties.onBuild);
    }

    /// <summary>
    /// Fills the panel the same way as Init(Building), then replaces the commit button's listeners
    /// instead of adding to them. Reopening the panel for another building therefore never fires an
    /// earlier building's action. When elementRecord is null it returns before commit is rebound.
    /// </summary>
    public void Init(Building data, UnityAction action)
    {
        if (icon)
            icon.sprite = data.icon;
        if (name)
            name.text = data.data.buildingName;
        if (elementRecord == null)
            return;
        if (costs)
            resourceProvider.Set(elementRecord, costs, data.data.baseProperties.cost);
        if (provides)
            resourceProvider.Set(elementRecord, provides, data.data.baseProperties.onPress);
        if (providesOnBuild)
            resourceProvider.Set(elementRecord, providesOnBuild, data.data.baseProperties.onBuild);
        if (commit)
        {
            commit.onClick.RemoveAllListeners();
            commit.onClick.AddListener(action);
        }
    }
}
