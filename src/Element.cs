/*
 * Scores hits on a level piece. Each hit awards the element's current point value to the game
 * handler, then lowers that value by subPoints until it reaches zero, and a floating "+N" label
 * appears at the hit point. On wake the element registers the most points it can ever yield. A
 * reset restores full value and, for spin boards, drives the hinge back to its stored angle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Element : MonoBehaviour {

    public int maxPoints = 2;
    public int subPoints = 1;
    private int pointsLeft;
    public int hasBeenHit;
    public Transform prefabScorePopUp;

    void Awake () {
        pointsLeft = maxPoints;
        // This is the sum of the falling awards: maxPoints 5 and subPoints 2 give 5 + 3 + 1 = 9.
        // subPoints must be positive for the loop to end.
        int totalPoints = 0;
        int pointsToAdd = maxPoints;
        while(pointsToAdd > 0)
        {
            totalPoints += pointsToAdd;
            pointsToAdd -= subPoints;
        }
        GameHandler.instance.AddElementToList(this, totalPoints);
    }

    public void BallHit(Vector3 hitPosition)
    {
        if (GameHandler.instance.levelDone)
            return;
        // Hits after the level is done are ignored entirely, so they are not counted here.
        hasBeenHit++;
        if (pointsLeft != 0)
            SpawnScorePopUp(pointsLeft, hitPosition);
        GameHandler.instance.AddPoints(pointsLeft);
        // The clamp stops the value going below zero. With the defaults (2 and 1) hits award 2,
        // then 1, then 0. A zero-value hit still counts and still calls AddPoints, but it shows no
        // popup.
        pointsLeft = Mathf.Clamp(pointsLeft - subPoints, 0, pointsLeft);
    }

    public void ResetElement()
    {
        pointsLeft = maxPoints;
        hasBeenHit = 0;
        if(transform.tag == "SpinBoard")
        {
            StartCoroutine(ResetSpinBoards());
        }
    }

    private IEnumerator ResetSpinBoards()
    {
        // The motor is on while the rotation snaps back. It is switched off after 0.3 seconds of
        // real time, so the wait is unaffected by timeScale.
        transform.GetComponent<HingeJoint>().useMotor = true;
        GetComponent<RotatorBoard>().ResetRotation();
        yield return new WaitForSecondsRealtime(0.3f);
        transform.GetComponent<HingeJoint>().useMotor = false;
    }

    private void SpawnScorePopUp(int points, Vector3 spawnPosition)
    {
        // A fixed z puts the popup slightly in front of the z = 0 plane, toward the camera.
        spawnPosition.z = -0.1f;
        Transform spawnedTransform = GameObject.Instantiate(prefabScorePopUp, spawnPosition, prefabScorePopUp.rotation);
        spawnedTransform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "+" + points.ToString();
    }
}
