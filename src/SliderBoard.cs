/*
 * Moves a board along its own right axis by the part of a screen drag that lies along that axis,
 * keeping it near its starting position.
 */
using UnityEngine;

public class SliderBoard : MonoBehaviour
{
    private Vector3 startPosition;

    void Start()
    {
        startPosition = transform.position;
    }

    public void Slide(Vector3 startPos, Vector3 endPos)
    {
        // Both screen points are placed 4 units in front of the camera, so the drag converts to
        // world distance at that depth.
        startPos.z = 4;
        endPos.z = 4;
        Vector3 startWorldPos = Camera.main.ScreenToWorldPoint(startPos);
        Vector3 endWorldPos = Camera.main.ScreenToWorldPoint(endPos);
        Vector3 direction = transform.right;
        Vector3 projected = Vector3.Project(endWorldPos - startWorldPos, direction);
        // The range test uses the unscaled step, but the move is scaled by sensitivity. A step
        // that would end 0.25 or more from the start is dropped whole rather than shortened.
        if (Vector3.Distance(startPosition, transform.position + projected) < 0.25f)
        {
            transform.Translate(projected * UserHandler.instance.sensitivity, Space.World);
        }
    }
}
