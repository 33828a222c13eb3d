/*
 * UI element pinned over a world point: Show stores the camera and point and places the element,
 * and Update re-projects the point every frame so it follows camera moves. With the delete flag
 * set, disabling the popup destroys it, and it also destroys itself once its camera is gone.
 */
using UnityEngine;

public class GUIPopup : MonoBehaviour
{
    protected Camera cam;
    protected Vector3 pos;

    protected bool deleteOnDisable = false;

    public virtual void Show(Camera c, Vector3 position, bool delete = true)
    {
        deleteOnDisable = delete;
        pos = position;
        cam = c;
        gameObject.SetActive(true);
        transform.position = cam.WorldToScreenPoint(pos);
    }

    private void OnDisable()
    {
        if (deleteOnDisable)
            Destroy(gameObject);
    }

    private void Update()
    {
        if (cam == null)
        {
            Destroy(gameObject);
            return;
        }
        transform.position = cam.WorldToScreenPoint(pos);
    }
}
