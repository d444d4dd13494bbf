/*
 * Moves the camera back along z just far enough to fit an area 2.7 units wide and 4.8 units tall
 * at any aspect ratio, taking the larger of the two distances needed.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour
{

    void Awake()
    {
        float distance1 = 1.35f / Camera.main.aspect / Mathf.Tan(Mathf.Deg2Rad * (Camera.main.fieldOfView / 2));
        float distance2 = 2.4f / Mathf.Tan(Mathf.Deg2Rad * (Camera.main.fieldOfView / 2));
        transform.position = new Vector3(0, 0, -(distance1 > distance2 ? distance1 : distance2));
    }
}
