/*
 * Makes an object spin about an axis and bob along it without end; both motions come from
 * Time.time, so they are a fixed function of game time.
 */
using UnityEngine;

public class PersistentMove : MonoBehaviour
{
    public Vector3 axis;
    public float rotationSpeed;
    public float bobbingSpeed;
    public float bobbingHeight;

    protected Vector3 startingPosition;

    void Start()
    {
        // A near-zero axis would normalize to zero, so it falls back to up.
        if (axis.sqrMagnitude < 0.00001f)
            axis = Vector3.up;
        axis.Normalize();
        startingPosition = transform.position;
    }

    void FixedUpdate()
    {
        // Position and rotation are overwritten each step, not added to. For example,
        // rotationSpeed 90 gives 180 degrees about the axis at Time.time 2, whatever rotation the
        // object started with.
        transform.position = axis * bobbingHeight * Mathf.Sin(bobbingSpeed * Time.time) + startingPosition;
        transform.rotation = Quaternion.AngleAxis(rotationSpeed * Time.time, axis);
    }
}
