/*
 * Keeps a toggle in sync with the saved sound flag and saves each change as 1 or 0 to PlayerPrefs
 * and the user handler.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SetSound : MonoBehaviour
{
    public Toggle toggle;

    private void Start()
    {
        // Setting false first makes the next line a real change whenever sound is on, whatever
        // state the toggle started in.
        toggle.isOn = false;
        toggle.isOn = (UserHandler.instance.sound > 0) ? true : false;
    }

    public void OnValueChanged()
    {
        PlayerPrefs.SetInt("Sound", toggle.isOn ? 1 : 0);
        UserHandler.instance.sound = toggle.isOn ? 1 : 0;
    }
}
