/*
 * Turns a board about the z axis to follow a drag around its screen position, scaled by the user's
 * sensitivity. It also shows the angle turned during the current drag on a label just above the
 * board. ResetRotation snaps the board back to the rotation recorded after its most recent drag
 * step.
 */
using UnityEngine;

public class RotatorBoard : MonoBehaviour
{
    private Quaternion startRotation = Quaternion.identity;

    private float angleDifference = 0;

    private void Start()
    {
        startRotation = transform.rotation;
    }

    public void StartRotating()
    {
        angleDifference = 0;
    }
    
    public void Rotate(Vector2 startPos, Vector2 endPos)
    {
        Vector2 boardScreenPos = Camera.main.WorldToScreenPoint(transform.position);
        // This is the angle between the pointer's new and old directions from the board's screen
        // centre, so only motion around the board turns it.
        float angle = Vector2.SignedAngle(endPos - boardScreenPos, startPos - boardScreenPos) * UserHandler.instance.sensitivity;
        transform.Rotate(0, 0, angle);

        angleDifference += angle;
        // This keeps the shown total within -360 to 360, for example turning 370 into 10.
        if (angleDifference > 360)
            angleDifference -= 360;
        else if(angleDifference < -360)
        {
            angleDifference += 360;
        }
        GameUIHandler.instance.UpdateDegreeLabel(angleDifference, Camera.main.WorldToScreenPoint(transform.position + transform.up * 0.22f));
        // Each drag step makes the current rotation the reset target, so a reset returns to the
        // last angle the player set, not the scene's starting one.
        startRotation = transform.rotation;
    }

    public void ResetRotation()
    {
        transform.rotation = startRotation;
    }
}
