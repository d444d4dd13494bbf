/*
 * Recolors a font and a list of images from two sliders: one samples a hue from the middle row of
 * the slider's background sprite texture, and the other adds a signed brightness offset. Start
 * loads the saved slider values or the defaults, and Reset restores those defaults. Each move
 * saves the values, sets the font face color fully opaque, and gives the images the same color at
 * 0.8 alpha.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SetTextColor : MonoBehaviour
{
    private Material textMaterial;
    public TextMeshProUGUI text;
    public Image sliderBackground;
    public Slider colorSlider;
    public Slider blackSlider;
    private Texture2D sliderTexture;
    public List<Image> images = new List<Image>();

    void Start()
    {
        sliderTexture = sliderBackground.sprite.texture;
        // This is the font's shared material, so every text using it changes color together.
        textMaterial = text.fontSharedMaterial;
        float blackness = PlayerPrefs.GetFloat("SliderTextBlack", -0.6288887f);
        colorSlider.value = PlayerPrefs.GetFloat("SliderTextColor", 0.5385555f);
        blackSlider.value = blackness;
    }

    public void Reset()
    {
        colorSlider.value = 0.5385555f;
        blackSlider.value = -0.6288887f;
    }

    public void SliderHasMoved()
    {
        PlayerPrefs.SetFloat("SliderTextColor", colorSlider.value);
        PlayerPrefs.SetFloat("SliderTextBlack", blackSlider.value);
        Color sliderColor = sliderTexture.GetPixelBilinear(colorSlider.value, 0.5f);
        // Unlike the background, the offset is added and the result is not clamped. The default
        // offset is negative, which darkens every channel.
        sliderColor.r += blackSlider.value;
        sliderColor.g += blackSlider.value;
        sliderColor.b += blackSlider.value;
        sliderColor.a = 1;
        textMaterial.SetColor("_FaceColor", sliderColor);
        sliderColor.a = 0.8f;
        foreach (Image image in images)
        {
            image.color = sliderColor;
        }
    }
}
