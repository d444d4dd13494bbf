/*
 * Animates the level menu open and closed. A button press flips the open state and target width,
 * and Update eases the panel width toward that target, fading the group in once the width is
 * nearly there. Opening jumps the level list to the current level, closes the other UI groups and
 * shows a banner ad. Closing hides the banner. Close raycasts a screen point against the menu's UI
 * and shuts an open menu only when nothing is hit.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;

public class MainMenu : MonoBehaviour
{
    public static MainMenu instance;
    private readonly float TIME = 0.1f;
    /// <summary>
    /// The value -1 marks the closed state, and ButtonMainMenuPressed reads it to decide whether to
    /// open or close.
    /// </summary>
    private float targetWidth = -1f;
    public RectTransform rectMenu;
    public ScrollRect scrollRect;
    public CanvasGroup groupMainMenu;
    /// <summary>
    /// These hold the SmoothDamp velocities for the width and alpha animations between frames.
    /// </summary>
    private float refVelWidth, refVelAlpha;
    private float alphaTarget = 1;
    private readonly int targetMaxWidth = 1450;
    public bool open;
    public bool otherOpen;
    public TextMeshProUGUI labelStarCount;
    private bool moving;
    private bool blendAlpha;
    public GraphicRaycaster m_Raycaster;
    private EventSystem m_EventSystem;
    private PointerEventData m_PointerEventData;

    private void Awake()
    {
        instance = this;
        m_EventSystem = GetComponent<EventSystem>();
    }

    private void Start()
    {
        groupMainMenu.alpha = 0;
    }

    private void Update()
    {
        // While another group is open, both the width and fade animations are frozen.
        if (otherOpen)
            return;
        if (moving)
        {
            // Unscaled delta time keeps the pace steady whatever simulation speed sets timeScale
            // to, including zero. The height is always fixed at 1500.
            rectMenu.sizeDelta = new Vector2(Mathf.SmoothDamp(rectMenu.rect.width, targetWidth, ref refVelWidth, TIME, 10000f, Time.unscaledDeltaTime), 1500f);
            float dif = Mathf.Abs(targetWidth - rectMenu.sizeDelta.x);
            // The fade may start once the width is within 10 units, and the width snaps to its
            // target at 0.1. Because blendAlpha takes the value of open, a closing menu never
            // fades.
            if(dif < 0.1f)
            {
                rectMenu.sizeDelta = new Vector2(targetWidth, 1500f);
                moving = false;
                blendAlpha = open;
            } else if (dif < 10f)
            {
                blendAlpha = open;
            }
        }
        if (blendAlpha && open)
        {
            groupMainMenu.alpha = Mathf.SmoothDamp(groupMainMenu.alpha, alphaTarget, ref refVelAlpha, TIME, 10000f, Time.unscaledDeltaTime);
            // The fade stops within 0.1 of the target, so alpha can end slightly below 1.
            if(alphaTarget - groupMainMenu.alpha < 0.1f)
            {
                blendAlpha = false;
            }
        }
    }

    public void ButtonMainMenuPressed()
    {
        ScrollViewLevel.instance.ForceLoadAllScores();
        // This scrolls the current level toward the top. With 100 levels, level 1 gives 1 (the
        // top) and level 51 gives 0.5.
        scrollRect.verticalNormalizedPosition = 1 - (float) (UserHandler.instance.GetCurrentLevel() - 1) / UserHandler.numLevels;
        // The menu opens if targetWidth still marks it closed, and closes otherwise.
        open = targetWidth == -1;
        targetWidth = open ? targetMaxWidth : -1;
        // Alpha drops to 0 both ways. When opening, it only rises after the width animation nears
        // its end.
        groupMainMenu.alpha = 0;
        groupMainMenu.interactable = open;
        groupMainMenu.blocksRaycasts = open;
        moving = true;
        blendAlpha = false;
        // CLOSE ALL OTHER AVAILABLE GROUPS
        GameUIHandler.instance.CloseGroup(GameUIHandler.instance.groupSettings);
        GameUIHandler.instance.CloseGroup(GameUIHandler.instance.groupInfo);
        GameUIHandler.instance.CloseGroup(GameUIHandler.instance.groupShop);
        GameUIHandler.instance.CloseGroup(GameUIHandler.instance.groupQuitApplication);
        GameUIHandler.instance.CloseGroup(GameUIHandler.instance.groupShopConfirmation);
        otherOpen = false;
        labelStarCount.text = UserHandler.instance.GetTotalStars().ToString();
        if (open)
        {
            AdsHandler.instance.ShowBannerAd();
        }
        else
        {
            AdsHandler.instance.HideBannerAd();
        }
        Message.instance.ClosePanel();
        // Toggling the menu during a run resets the level.
        if (GameHandler.instance.levelRunning)
            GameUIHandler.instance.ButtonResetPressed();
    }

    public void Close(Vector2 screenPoint)
    {
        m_PointerEventData = new PointerEventData(m_EventSystem);
        List<RaycastResult> results = new List<RaycastResult>();
        m_PointerEventData.position = screenPoint;
        m_Raycaster.Raycast(m_PointerEventData, results);
        // A point that misses every menu element closes an open menu. A point on the menu does
        // nothing here.
        if(results.Count == 0 && open)
        {
            ButtonMainMenuPressed();
        }
    }
}
