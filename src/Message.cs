/*
 * Shows a sliding text panel for a set time. DisplayMessage sets the text and a deadline and opens
 * the panel, and a coroutine checks the deadline every half second of real time before closing it.
 * Update eases the panel height toward 300 or 0. On Start it shows at most one first-time tip for
 * current levels 1 to 6, and records in PlayerPrefs that the tip was shown so it appears only
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Message : MonoBehaviour
{
    public static Message instance;
    private readonly float TARGETHEIGHT = 300f;
    private readonly float SPEED = 0.2f;
    public RectTransform panel;
    public TextMeshProUGUI label;
    private float targetHeight;
    private float refVel;
    private bool moving;
    private float messageDeadline;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        if(UserHandler.instance.GetCurrentLevel() == 1 && PlayerPrefs.GetInt("Tip1", 0) == 0)
        {
            DisplayMessage("You can double tap to drop the ball", 7);
            PlayerPrefs.SetInt("Tip1", 1);
        } else if (UserHandler.instance.GetCurrentLevel() == 2 && PlayerPrefs.GetInt("Tip2", 0) == 0)
        {
            DisplayMessage("You can change the background color in the options menu", 8);
            PlayerPrefs.SetInt("Tip2", 1);
        } else if (UserHandler.instance.GetCurrentLevel() == 3 && PlayerPrefs.GetInt("Tip3", 0) == 0)
        {
            DisplayMessage("You can skip levels in the menu", 6.5f);
            PlayerPrefs.SetInt("Tip3", 1);
        } else if (UserHandler.instance.GetCurrentLevel() == 4 && PlayerPrefs.GetInt("Tip4", 0) == 0)
        {
            DisplayMessage("You can change simulation speed and rotation sensitivity in the options menu.", 9);
            PlayerPrefs.SetInt("Tip4", 1);
        } else if (UserHandler.instance.GetCurrentLevel() == 5 && PlayerPrefs.GetInt("Tip5", 0) == 0)
        {
            DisplayMessage("You can unlock other balls in the shop", 8);
            PlayerPrefs.SetInt("Tip5", 1);
        } else if(UserHandler.instance.GetCurrentLevel() == 6 && PlayerPrefs.GetInt("Tip6", 0) == 0)
        {
            DisplayMessage("Sign in to Google Play to sync your progress over several devices", 8);
            PlayerPrefs.SetInt("Tip6", 1);
        }
    }

    private void Update()
    {
        if (moving)
        {
            // Unscaled time keeps the slide working when timeScale is zero or has been changed.
            panel.sizeDelta = new Vector2(panel.sizeDelta.x, Mathf.SmoothDamp(panel.rect.height, targetHeight, ref refVel, SPEED, 10000, Time.unscaledDeltaTime));
            if(Mathf.Abs(targetHeight - panel.sizeDelta.y) < 0.1f)
            {
                panel.sizeDelta = new Vector2(panel.sizeDelta.x, targetHeight);
                moving = false;
            }
        }
    }

    private void OpenPanel()
    {
        label.enabled = true;
        targetHeight = TARGETHEIGHT;
        moving = true;
    }

    public void ClosePanel()
    {
        // The text disappears at once, while the height shrinks over the following frames.
        label.enabled = false;
        targetHeight = 0; 
        moving = true;
    }

    public void DisplayMessage(string message, float displayTime)
    {
        label.text = message;
        OpenPanel();
        // At unscaled time 10 with a display time of 8, the deadline is 18. Since the check runs
        // every 0.5 s, the panel closes between 18 and 18.5.
        messageDeadline = Time.unscaledTime + displayTime;
        // Each call starts another timer, but all timers read the same deadline field, so the
        // latest call decides when the panel closes.
        StartCoroutine(DisplayMessageTimer());
    }

    private IEnumerator DisplayMessageTimer()
    {
        OpenPanel();
        while(messageDeadline > Time.unscaledTime)
        {
            yield return new WaitForSecondsRealtime(0.5f);
        }
        ClosePanel();
    }
}
