/*
 * Draws value as a bar. It clamps value to the range from minValue to maxValue, then shifts Mask
 * by (value - maxValue) and Fill by the opposite amount. For example, a value of 40 out of 100
 * puts Mask at y -60 and Fill at y 60.
 */
using UnityEngine;

public class MaskSliderUI : MonoBehaviour
{
    [Header("Parameter")]
    public float value;
    public float minValue;

    [Header("UI Elements")]
    public RectTransform Mask;
    public RectTransform Fill;
    public float maxValue = 100;
 
    void Update()
    {
        if(value > maxValue)
        {
            value = maxValue;
        }
        else if(value < minValue)
        {
            value = minValue;
        }

        float x = value - maxValue;

        Mask.anchoredPosition = new Vector3(0, x, 0);
        Fill.anchoredPosition = new Vector3(0, -x, 0);
    }
}
