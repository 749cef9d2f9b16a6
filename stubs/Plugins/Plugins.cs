// Stand-ins for the store assets the scripts use: Hydroform's BuoyController (nothing to float on
// without an ocean), the RCC car controller (drives by the Vertical and Horizontal axes), the
// TOD_Sky day cycle (the hour runs at a set day length) and the BleedBehavior screen effect
// (it holds its values; nothing is drawn).
using UnityEngine;

namespace Hydroform
{
    public class BuoyController : MonoBehaviour { }
}

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool canControl;
    public bool useDamage;
    /// <summary>Current speed in km/h.</summary>
    public float speed;
    public float maxspeed = 120;
    public float acceleration = 15;
    public float steerAngle = 40;

    void Update()
    {
        float throttle = canControl ? Input.GetAxis("Vertical") : 0;
        if (throttle != 0) speed = Mathf.Clamp(speed + throttle * acceleration * Time.deltaTime, 0, maxspeed);
        else speed = Mathf.Clamp(speed - acceleration * Time.deltaTime, 0, maxspeed);
        if (canControl) transform.Rotate(0, Input.GetAxis("Horizontal") * steerAngle * Time.deltaTime * Mathf.Clamp01(speed / 10), 0);
        transform.position += transform.forward * (speed / 3.6f) * Time.deltaTime;
    }
}

public class TOD_CycleParameters
{
    public float Hour = 12;
}

public class TOD_Sky : MonoBehaviour
{
    public TOD_CycleParameters Cycle = new TOD_CycleParameters();
    public float DayLengthInMinutes = 30;

    void Update()
    {
        Cycle.Hour += 24f * Time.deltaTime / (DayLengthInMinutes * 60);
        if (Cycle.Hour >= 24) Cycle.Hour -= 24;
    }
}

public class BleedBehavior : MonoBehaviour
{
    public static float BloodAmount;
    public bool autoFadeOut;
}
