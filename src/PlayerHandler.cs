/*
 * Turns each frame's input into board moves and UI actions. Escape toggles the menu, using the
 * back handler when it is open. A press that begins while the menu is open goes to the menu's
 * close test. Otherwise a physics raycast picks the object under the pointer, and rotator and spin
 * boards are told a new drag starts. Dragging with something picked closes the message panel,
 * resets a running level, and rotates or slides the board by the pointer movement since the last
 * frame. In the touch branch, a double tap that picked nothing starts the level, or resets it if
 * it is already running.
 */
using UnityEngine;

public class PlayerHandler : MonoBehaviour
{
    private Vector2 startDragPos;
    private Transform draggedTrans = null;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (MainMenu.instance.open)
                GameUIHandler.instance.ButtonBackPressed();
            else
                MainMenu.instance.ButtonMainMenuPressed();
        }

        bool isMobile = true;
        if (isMobile)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    if (MainMenu.instance.open)
                    {
                        // Returning here stops the press that closes the menu from also picking a
                        // board.
                        MainMenu.instance.Close(Input.GetTouch(0).position);
                        return;
                    }
                    startDragPos = Input.GetTouch(0).position;
                    RaycastHit objectHit;
                    // The ray runs through the touch point for up to 100 units and hits the first
                    // collider.
                    if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.GetTouch(0).position), out objectHit, 100))
                    {
                        // A hit on a collider tagged LargerTouch picks its parent transform
                        // instead of the collider itself.
                        if (objectHit.transform.tag == "LargerTouch")
                        {
                            draggedTrans = objectHit.transform.parent;
                        }
                        else
                        {
                            draggedTrans = objectHit.transform;
                        }
                        if (draggedTrans.tag == "RotatorBoard" || draggedTrans.tag == "SpinBoard")
                        {
                            // This zeroes the board's running angle, so the degree label counts
                            // from the start of this drag.
                            draggedTrans.GetComponent<RotatorBoard>().StartRotating();
                        }
                    }
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    // The double tap counts only when this touch picked nothing, so double-tapping
                    // a board does not start or reset the level.
                    if (Input.GetTouch(0).tapCount == 2 && draggedTrans == null)
                    {
                        if (GameHandler.instance.levelRunning)
                            GameUIHandler.instance.ButtonResetPressed();
                        else
                            GameUIHandler.instance.ButtonPlayPressed();
                    }
                    GameUIHandler.instance.labelDegreeChange.text = "";
                    // Clearing the pick ends the drag and hides the degree label until the next
                    // rotation.
                    draggedTrans = null;
                }
                else if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    if (draggedTrans != null)
                    {
                        Message.instance.ClosePanel();
                        // Moving a board while the level runs resets it first, so the board never
                        // turns during a run.
                        if (GameHandler.instance.levelRunning)
                            GameUIHandler.instance.ButtonResetPressed();
                        if (draggedTrans.tag == "RotatorBoard" || draggedTrans.tag == "SpinBoard")
                        {
                            draggedTrans.GetComponent<RotatorBoard>().Rotate(startDragPos, Input.GetTouch(0).position);
                            // Moving the start point forward each frame means every call gets only
                            // the latest step, not the total since the touch began.
                            startDragPos = Input.GetTouch(0).position;
                        }
                        if (draggedTrans.tag == "SliderBoard")
                        {
                            draggedTrans.GetComponent<SliderBoard>().Slide(startDragPos, Input.GetTouch(0).position);
                            startDragPos = Input.GetTouch(0).position;
                        }
                    }
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (MainMenu.instance.open)
                {
                    MainMenu.instance.Close(Input.mousePosition);
                    return;
                }
                startDragPos = Input.mousePosition;
                RaycastHit objectHit;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out objectHit, 100))
                {
                    if (objectHit.transform.tag == "LargerTouch")
                    {
                        draggedTrans = objectHit.transform.parent;
                    }
                    else
                    {
                        draggedTrans = objectHit.transform;
                    }
                    if (draggedTrans.tag == "RotatorBoard" || draggedTrans.tag == "SpinBoard")
                    {
                        draggedTrans.GetComponent<RotatorBoard>().StartRotating();
                    }
                }
            }
            else if (Input.GetMouseButton(0) && draggedTrans != null)
            {
                Message.instance.ClosePanel();
                if (GameHandler.instance.levelRunning)
                    GameUIHandler.instance.ButtonResetPressed();
                if (draggedTrans.tag == "RotatorBoard" || draggedTrans.tag == "SpinBoard")
                {
                    draggedTrans.GetComponent<RotatorBoard>().Rotate(startDragPos, Input.mousePosition);
                    startDragPos = Input.mousePosition;
                }
                if (draggedTrans.tag == "SliderBoard")
                {
                    draggedTrans.GetComponent<SliderBoard>().Slide(startDragPos, Input.mousePosition);
                    startDragPos = Input.mousePosition;
                }
            }
            else if (Input.GetMouseButtonUp(0))    // Button 0 == leftkey, Button 1 == rightkey
            {
                GameUIHandler.instance.labelDegreeChange.text = "";
                draggedTrans = null;
            }
        }
    }
}
