/*
 * Picks the game background color with two sliders: one samples a hue from the middle row of a
 * gradient texture, and the other darkens it. Start loads the saved slider values. Each slider
 * move saves both values and recolors the shared background material.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SetBackgroundColor : MonoBehaviour {

    public Material gameBackgroundMaterial;
    public Slider colorSlider;
    public Slider blackSlider;
    public Texture2D sliderTexture;

	void Start () {
        float blackness = UserHandler.instance.backgroundBrightness;
        colorSlider.value = UserHandler.instance.backgroundColor;
        blackSlider.value = blackness;
    }
    
    public void SliderHasMoved()
    {
        UserHandler.instance.backgroundColor = colorSlider.value;
        UserHandler.instance.backgroundBrightness = blackSlider.value;
        PlayerPrefs.SetFloat("BackgroundColor", colorSlider.value);
        PlayerPrefs.SetFloat("BackgroundBrightness", blackSlider.value);
        // The colour slider picks the horizontal position in the texture, and the row is always
        // the middle one. This read requires the texture to be CPU-readable.
        Color sliderColor = sliderTexture.GetPixelBilinear(colorSlider.value, 0.5f);
        // The darkness is subtracted from each channel and then clamped, so (0.8, 0.4, 0.2) with
        // 0.3 becomes (0.5, 0.1, 0).
        sliderColor.r -= blackSlider.value;
        sliderColor.g -= blackSlider.value;
        sliderColor.b -= blackSlider.value;
        sliderColor.r = Mathf.Clamp01(sliderColor.r);
        sliderColor.g = Mathf.Clamp01(sliderColor.g);
        sliderColor.b = Mathf.Clamp01(sliderColor.b);
        sliderColor.a = 1;
        gameBackgroundMaterial.color = sliderColor;
    }
}
