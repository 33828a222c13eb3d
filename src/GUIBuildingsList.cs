/*
 * Fills a panel with one entry per library building of the requested type, sets a heading for that
 * type and refits the container's width. Each entry's button shows build info for a separate
 * Building initialised from the library one. Disabling the panel destroys the generated entries.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Linq;
using UnityEngine.UI;

public class GUIBuildingsList : MonoBehaviour {
    public GameObject container;
    public GUIInfo element;
    public Text Name;

    public void Show(Building.Type type)
    {
        gameObject.SetActive(true);

        // The panel is already active here, so missing references leave it open but empty.
        if (container == null || element == null)
            return;
       
        var list = GameController.self.library.list.ToList().Where(x => x.data.buildingType == type);
        foreach (Building b in list)
        {
            GameObject go = Instantiate(element.gameObject);
            go.GetComponent<GUIInfo>().Init(b);
            go.transform.SetParent(container.transform);
            go.SetActive(true);

            Building buildref = new Building();
            buildref.Init(b);

            go.GetComponentInChildren<Button>().onClick.AddListener(
                () => {
                    GameController.self.gui.ShowBuildInfo(buildref);
                }
            );
        }

        // Any type other than the three listed, roads included, gets the CURRENCY heading.
        switch (type)
        {
            case Building.Type.Decoration:
                Name.text = "DECORATIONS";
                break;
            case Building.Type.House:
                Name.text = "APARTMENTS";
                break;
            case Building.Type.Market:
                Name.text = "COMMERCIALS";
                break;
            default:
                Name.text = "CURRENCY";
                break;
        }
        
        FitAsChildrenWidth f = container.GetComponent<FitAsChildrenWidth>();
        if (f != null)
            f.Fit();
    }

    void OnDisable()
    {
        // Every child except the element template is destroyed, so the next Show starts from an
        // empty list.
        foreach (Transform child in container.transform)
        {
            if (child.gameObject != element.gameObject)
                Destroy(child.gameObject);
        }
    }
}
