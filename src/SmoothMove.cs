/*
 * Eases this transform toward a target while keeping its x and z inside the moveInside rectangle.
 * MoveSmoothTo and MoveSmoothRelative only set the target; Update does the clamping and moving
 * every frame.
 */
using UnityEngine;

public class SmoothMove : MonoBehaviour
{
    private Vector3 target;
    private bool moveToTarget;
    public Rect moveInside;

    public void MoveSmoothTo(Vector3 pos)
    {//перемещение к точке
        moveToTarget = true;
        target = pos;
    }

    public void MoveSmoothRelative(Vector3 pos)
    {//перемещение относительное (например, на вектор)
        moveToTarget = true;
        target = transform.position + pos;
    }

    void Update()
    {//анимируем перемещение
        // The rect's y bounds limit world z, and the clamp runs every frame whether or not a move
        // is in progress.
        var p = transform.position;
        if (p.x > moveInside.xMax) p.x = moveInside.xMax;
        if (p.z > moveInside.yMax) p.z = moveInside.yMax;
        if (p.x < moveInside.xMin) p.x = moveInside.xMin;
        if (p.z < moveInside.yMin) p.z = moveInside.yMin;
        transform.position = p;

        if (moveToTarget)
        {
            // Lerp with 5.5 * deltaTime covers a fixed share of the remaining distance, about 9
            // percent per frame at 60 fps. Movement stops once the squared distance drops below
            // 5.5, so the object halts up to about 2.35 units short of the target.
            transform.position = Vector3.Lerp(transform.position, target, 5.5f * Time.deltaTime);
            if ((transform.position - target).sqrMagnitude < 5.5f)
            {
                moveToTarget = false;
            }

        }
    }
}
