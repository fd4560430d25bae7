/*
 * Color picker built from three NGUI sliders that hold hue, saturation and brightness. hsbColor
 * and color read and write the picked color through those slider values, converting with HSBColor.
 * Each frame, Update tints the saturation track with the pure hue and the brightness track with
 * the current hue and saturation at full brightness, so each track previews its own range. It then
 * paints all three thumbs and the result swatch with the picked color.
 */
using UnityEngine;

public class ColorPickerNgui : MonoBehaviour
{
    public UISlider hueSlider;
    public UISlider saturationSlider;
    public UISlider brightnessSlider;
	public UISprite resultColor;
	
	public HSBColor hsbColor
	{
		get
		{
			return new HSBColor(hueSlider.value, saturationSlider.value, brightnessSlider.value);
		}
		set
		{
			hueSlider.value = value.h;
			saturationSlider.value = value.s;
			brightnessSlider.value = value.b;
		}
	}
	
	public Color color
	{
		get
		{
			return hsbColor.ToColor();
		}
		set
		{
			hsbColor = HSBColor.FromColor(value);
		}
	}

    void Update()
    {
        Material m = saturationSlider.backgroundWidget.drawCall.dynamicMaterial;
        // Saturation and brightness are fixed at 1, so the track shows the bare hue.
        m.SetColor("_Color", new HSBColor(hueSlider.value, 1, 1).ToColor());

        m = brightnessSlider.backgroundWidget.drawCall.dynamicMaterial;
        m.SetColor("_Color", new HSBColor(hueSlider.value, saturationSlider.value, 1).ToColor());

		var col = color;
		hueSlider.thumb.GetComponent<UISprite>().color = col;
		saturationSlider.thumb.GetComponent<UISprite>().color = col;
		brightnessSlider.thumb.GetComponent<UISprite>().color = col;
		resultColor.GetComponent<AnimatedColor>().color = col;
    }
}
