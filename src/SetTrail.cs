/*
 * Keeps a toggle in sync with the saved trail flag and saves each change as 1 or 0 to PlayerPrefs
 * and the user handler.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SetTrail : MonoBehaviour
{
    public Toggle toggle;

    private void Start()
    {
        toggle.isOn = (UserHandler.instance.trail > 0) ? true : false;
    }

    public void OnValueChanged()
    {
        PlayerPrefs.SetInt("Trail", toggle.isOn ? 1 : 0);
        UserHandler.instance.trail = toggle.isOn ? 1 : 0;
    }
}
