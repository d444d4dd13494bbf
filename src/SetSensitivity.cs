/*
 * Keeps a slider in sync with the user's drag sensitivity, which scales board rotation and
 * sliding, and saves each change to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetSensitivity : MonoBehaviour
{
    public Slider slider;

    private void Start ()
    {
        slider.value = UserHandler.instance.sensitivity;
	}

    public void SliderHasMoved()
    {
        UserHandler.instance.sensitivity = slider.value;
        PlayerPrefs.SetFloat("Sensitivity", slider.value);
    }
}
