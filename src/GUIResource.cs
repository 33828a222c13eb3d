/*
 * Draws resource lists as rows cloned from a template, each showing an icon chosen by resource
 * type and a count. Set first clears earlier rows, then adds one row per resource, either into the
 * default container or into a given one. The three-argument form skips zero values. Clear always
 * skips the template row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class GUIResource : MonoBehaviour
{
    public Sprite[] icons;
    public GameObject elementTemplate;
    public GameObject container;

    public void Set(ResourceCollection col)
    {
        Clear();
        foreach (Resource res in col)
        {
            // The icon index is the type's position in Enum.GetValues of Resource.Type, so icons
            // must follow that order; for example the third value reads icons[2].
            int index = Enum.GetValues(typeof (Resource.Type)).Cast<Resource.Type>().ToList().
                IndexOf(res.ResourceType);
            Add(elementTemplate, container, index, res.Value);
        }
    }

    public void Set(GameObject element, GameObject cont, ResourceCollection col)
    {
        Clear(element, cont);
        foreach (Resource res in col)
        {
            if (res.Value == 0)
                continue;
            int index = Enum.GetValues(typeof (Resource.Type)).Cast<Resource.Type>().ToList().
                IndexOf(res.ResourceType);
            Add(element, cont, index, res.Value);
        }
    }

    public void Clear()
    {
        foreach (Transform t in container.transform)
        {
            if (t.gameObject != elementTemplate.gameObject)
                Destroy(t.gameObject);
        }
    }

    public void Clear(GameObject element, GameObject cont)
    {
        foreach (Transform t in cont.transform)
        {
            if (t.gameObject != element.gameObject)
                Destroy(t.gameObject);
        }
    }

    /// <summary>
    /// Rows go under cont with zero local position and unit scale, or beside the template when cont
    /// is null. Each clone needs children named Icon and Count, because Transform.Find returns null
    /// otherwise and the lookup throws.
    /// </summary>
    public void Add(GameObject element, GameObject cont, int i, int value)
    {
        var go = Instantiate(element);
        if (cont != null)
        {
            go.transform.SetParent(cont.transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
        }
        else
        {
            go.transform.SetParent(element.transform.parent);
        }

        go.SetActive(true);
        go.transform.Find("Icon").GetComponent<Image>().sprite = icons[i];
        go.transform.Find("Count").GetComponent<Text>().text = value.ToString();
    }
}
