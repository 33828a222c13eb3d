/*
 * Sets this RectTransform's width to the total width of its active children that carry a
 * LayoutElement, keeping the height. OnDrawGizmos refits it on every editor gizmo draw.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(HorizontalLayoutGroup))]
public class FitAsChildrenWidth : MonoBehaviour {
    public void OnDrawGizmos()
    {
        Fit();
    }

    public void Fit()
    {
        RectTransform rt = transform as RectTransform;
        float width = 0;
        for (int i = 0; i < rt.childCount; i++)
        {
            Transform t = rt.GetChild(i);
            if (!t.gameObject.activeSelf)
                continue;

            LayoutElement le = t.GetComponent<LayoutElement>();
            if (le == null)
                continue;
            // Uses each child's current rect width, so children 100 and 50 wide give 150.
            width += (le.transform as RectTransform).rect.width;
        }
        rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
    }
}
