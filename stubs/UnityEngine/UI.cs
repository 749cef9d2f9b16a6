// Stand-in for Unity's UI components (UnityEngine.UI): they hold their values, nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Slider : MonoBehaviour
    {
        public float minValue;
        public float maxValue = 1;
        float current;
        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
    }
}
