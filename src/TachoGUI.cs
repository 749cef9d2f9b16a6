/*
 * Each frame sets SpeedNeedle to 90 - 1.286 * speed degrees, so speed 0 points at 90 and speed 70
 * at about 0. It also stretches the needle's height by a factor computed from that angle and
 * epsilon, divided by 3.1.
 */
using UnityEngine;

public class TachoGUI : MonoBehaviour
{
    public float speed;
    [Header("UI Elements")]
    public RectTransform SpeedNeedle;

    const float epsilon = 0.94654197f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        float multi = 1;
        Vector3 rot = SpeedNeedle.localEulerAngles;
        if(rot.z > 270)
        {
            multi = -1;
        }
        SpeedNeedle.localEulerAngles = new Vector3(0,0, -1.286f * speed + 90);
        float _rot = 90 - SpeedNeedle.localEulerAngles.z * multi;
        var _scale = Mathf.Sqrt(1 / (1 - Mathf.Pow(epsilon, 2) * Mathf.Cos(_rot * Mathf.PI / 180f)));
        SpeedNeedle.localScale = new Vector3(1, _scale / 3.1f, 1);
    }
}
