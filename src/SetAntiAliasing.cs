/*
 * Mirrors the saved anti-aliasing flag in a toggle. On change it saves the flag, updates the user
 * setting, and sets quality multisampling to 2x or off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SetAntiAliasing : MonoBehaviour
{
    public Toggle toggle;

    private void Start()
    {
        toggle.isOn = (UserHandler.instance.antiAliasing > 0) ? true : false;
    }

    public void OnValueChanged()
    {
        PlayerPrefs.SetInt("AntiAliasing", toggle.isOn ? 1 : 0);
        UserHandler.instance.antiAliasing = toggle.isOn ? 1 : 0;
        QualitySettings.antiAliasing = UserHandler.instance.antiAliasing == 1 ? 2 : 0;
        // The restart notice is skipped when there is no message panel and during the first 2
        // seconds after a level loads.
        if (Message.instance != null && Time.timeSinceLevelLoad >= 2)
            Message.instance.DisplayMessage("This setting might need a restart of the application.", 8);
    }
}
