/*
 * Moves this object across the ground from the CnControls Horizontal and Vertical axes, scaled by
 * sensitivity per physics step.
 */
using UnityEngine;

public class MoveOnInput : MonoBehaviour
{
    public float sensitivity;

    void FixedUpdate()
    {
        float horizontal = CnControls.CnInputManager.GetAxis("Horizontal");
        float vertical = CnControls.CnInputManager.GetAxis("Vertical");

        // Input is turned by the object's yaw only, so pitch never tilts the movement; with yaw
        // 90, pushing Vertical moves along world +x.
        transform.position += sensitivity*Time.fixedDeltaTime*(Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0)*new Vector3(horizontal, 0, vertical));
    }
}
