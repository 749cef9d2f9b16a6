// Stand-in for Unity's UI components (UnityEngine.UI): they hold their values, nothing is drawn;
// a Slider's onValueChanged (UnityEngine.Events) calls what the scene wired to it.
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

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
        public readonly UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current;

        public float value
        {
            get => current;
            set
            {
                // Unity's Slider also rounds to whole numbers when its wholeNumbers flag is set;
                // this stub has no such flag and only clamps.
                float clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped == current) return;
                current = clamped;
                onValueChanged.Invoke(current);
            }
        }
    }
}
