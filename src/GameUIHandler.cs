using UnityEngine;
using TMPro;

public class GameUIHandler : MonoBehaviour
{
    public static GameUIHandler instance;
    public CanvasGroup groupSettings;
    public CanvasGroup groupInfo;
    public CanvasGroup groupShop;
    public CanvasGroup groupQuitApplication;
    public CanvasGroup groupShopConfirmation;
    public TextMeshProUGUI labelDegreeChange;

    void Awake()
    {
        instance = this;
    }

    public void ButtonPlayPressed()
    {
        GameHandler.instance.levelRunning = true;
    }

    public void ButtonResetPressed()
    {
        GameHandler.instance.ResetLevel();
    }

    /// <summary>
    /// Shows a panel over the menu. otherOpen pauses the menu's own animation meanwhile.
    /// </summary>
    public void OpenGroup(CanvasGroup group)
    {
        SetGroup(group, true);
        MainMenu.instance.otherOpen = true;
    }

    public void CloseGroup(CanvasGroup group)
    {
        SetGroup(group, false);
    }

    private void SetGroup(CanvasGroup group, bool open)
    {
        group.alpha = open ? 1 : 0;
        group.interactable = open;
        group.blocksRaycasts = open;
    }

    /// <summary>
    /// Closes the panels over the menu and shows the menu again, or closes the menu when no panel
    /// is open.
    /// </summary>
    public void ButtonBackPressed()
    {
        if (MainMenu.instance.otherOpen)
        {
            CloseGroup(groupSettings);
            CloseGroup(groupInfo);
            CloseGroup(groupShop);
            CloseGroup(groupQuitApplication);
            CloseGroup(groupShopConfirmation);
            MainMenu.instance.otherOpen = false;
        }
        else
        {
            MainMenu.instance.ButtonMainMenuPressed();
        }
    }

    public void UpdateDegreeLabel(float angle, Vector2 screenPosition)
    {
        labelDegreeChange.text = Mathf.RoundToInt(angle) + "°";
        labelDegreeChange.transform.position = screenPosition;
    }
}
