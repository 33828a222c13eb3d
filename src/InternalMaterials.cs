/*
 * Exposes two shared materials through a static instance set in Awake.
 */
using UnityEngine;



public class InternalMaterials : MonoBehaviour {

    public static InternalMaterials self;
    public Material darker;
    public Material highlighted;

    void Awake()
    {
        self = this;
    }
}
