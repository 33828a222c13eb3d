/*
 * Draws its own resource collection once, on Start, as rows under this GameObject.
 */
using UnityEngine;

public class GUIResourceDisplay : MonoBehaviour
{
    public ResourceCollection resource;
    public GUIResource resourceProvider;

    void Start()
    {
        resourceProvider.Set(resourceProvider.elementTemplate, gameObject, resource);
    }
}
