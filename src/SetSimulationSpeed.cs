/*
 * Keeps a slider in sync with the saved simulation speed. Each move stores the value and applies
 * it directly as Time.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetSimulationSpeed : MonoBehaviour
{
    public Slider slider;

    private void Start ()
    {
        slider.value = UserHandler.instance.simulationSpeed;
	}

    public void SliderHasMoved()
    {
        UserHandler.instance.simulationSpeed = slider.value;
        PlayerPrefs.SetFloat("SimulationSpeed", slider.value);
        // Every scaled-time animation and physics step follows this value, while UI code using
        // unscaled time does not.
        Time.timeScale = slider.value;
    }
}
