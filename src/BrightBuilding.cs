using UnityEngine;

/// <summary>
/// Tints the building while it is placed: highlighted where the spot is free, darker where it is not.
/// </summary>
public class BrightBuilding : MonoBehaviour
{
    public bool Green
    {
        set
        {
            Material material = value ? InternalMaterials.self.highlighted : InternalMaterials.self.darker;
            foreach (Renderer r in GetComponentsInChildren<Renderer>())
                r.material = material;
        }
    }
}
