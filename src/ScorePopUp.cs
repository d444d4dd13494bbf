/*
 * Floats a score label a third of a unit upward from where it spawned, then destroys it once it is
 * within 0.01 of that point.
 */
using UnityEngine;

public class ScorePopUp : MonoBehaviour
{
    private float speed = 40;
    private Vector3 targetPosition, refVel;

    private void Start()
    {
        targetPosition = transform.position + Vector3.up/3;
    }

    private void Update()
    {
        // The smooth time is 40 frame times, about 0.67 s at 60 fps. When timeScale is zero the
        // label stops moving.
        transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref refVel, speed * Time.deltaTime);
        if(Vector3.Distance(targetPosition, transform.position) < 0.01f)
        {
            Destroy(gameObject);
        }
    }
}
