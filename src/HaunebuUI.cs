/*
 * Drives the craft's cockpit gauges each frame from its transform and HaunebulControl: an
 * artificial horizon, altimeter, speedometer, a temperature model and a shield bar sized by life.
 * Temperature rises with speed above 100, more slowly while the animator bool "einfahren" is set,
 * and cools otherwise. Above 3600 it deals damage each second, blinks a warning light and plays an
 * alarm, and at 4800 it deals a very large hit. Public toggles flip the radio, landing gear and
 * gravity, update switch sprites and play click sounds.
 */
using UnityEngine;
using UnityEngine.UI;

public class HaunebuUI : MonoBehaviour
{
    [Header("Haunebu")]
    public GameObject HaunebuObj;
    public bool Radio;
    public bool LandingGear;
    public bool TempAlert;

    [Header("UI Elements")]
    public RectTransform Horizon;
    public RectTransform Height;
    public RectTransform Speed;
    public RectTransform Temp;
    public RectTransform Shields;
    public Image ImageTempAlert;
    public Image ImageRadio;
    public Image ImageLandingGear;
    public Image ImageLanded;
    public Image ImageGravity;

    [Header("Sprites")]
    public Sprite SwitchOn;
    public Sprite SwitchOff;
    public Sprite LightOn;
    public Sprite LightOnGreen;
    public Sprite LightOff;

    [Header("Audio")]
    public AudioSource AudioRadio;

    public float temp;
    private float tempTimer;

    // Start is called before the first frame update
    void Start()
    {
        DisplaySwitch(Radio, ImageRadio);

        // Play followed by Pause primes the radio, so later toggles resume it with Play and Pause.
        AudioRadio.Play();
        AudioRadio.Pause();
    }

    // Update is called once per frame
    void Update()
    {
        float pitch = HaunebuObj.transform.eulerAngles.x;

        // Euler x runs from 0 to 360, and values above 180 become negative pitch. For example, 350
        // becomes -10, which moves the horizon by -9.
        if(pitch > 180) pitch = pitch - 360f;
        Horizon.anchoredPosition = new Vector2(Horizon.anchoredPosition.x, 0.9f * pitch);

        float roll = HaunebuObj.transform.eulerAngles.z;

        Horizon.localEulerAngles = new Vector3(0, 0, roll);


        // The needle turns -0.3 degrees per unit of height above 70, so y 170 gives -30 degrees.
        float height = HaunebuObj.transform.position.y - 70f;
        float tachoRot = -0.3f * height;
        Height.localEulerAngles = new Vector3(0, 0, tachoRot);


        // Speed is scaled by 3.6, and the needle turns -1.5 degrees per unit. For example, Speed
        // 20 gives 72 and a rotation of -108 degrees.
        float speed = 3.6f * HaunebuObj.GetComponent<HaunebulControl>().Speed;
        float speedRot = -1.5f * speed;
        Speed.localEulerAngles = new Vector3(0, 0, speedRot);

        // The light shows green only when the craft is stopped, landed, and has "einfahren" false.
        if(HaunebuObj.GetComponent<HaunebulControl>().Speed == 0 && HaunebuObj.GetComponent<HaunebulControl>().isLanded && !HaunebuObj.GetComponent<HaunebulControl>().LandingGear.GetBool("einfahren"))
        {
            ImageLanded.sprite = LightOnGreen;
        }
        else
        {
            ImageLanded.sprite = LightOff;
        }

        if (speed > 100)
        {
            if (HaunebuObj.GetComponent<HaunebulControl>().LandingGear.GetBool("einfahren"))
            {
                // At speed 200, temperature rises by 100 per second with "einfahren" set and by
                // 800 per second without it.
                temp += speed * 0.5f * Time.deltaTime;
            }
            else
            {
                temp += speed * 4.0f * Time.deltaTime;
            }
        }
        else
            temp -= 20f * Time.deltaTime;

        // The clamp keeps temperature between 100 and 4800, so the needle stays between -7.5 and
        // -360 degrees.
        temp = Mathf.Clamp(temp, 100, 4800);
        float tempRot = -0.075f * temp;
        Temp.localEulerAngles = new Vector3(0, 0, tempRot);

        if (temp > 3600)
        {
            // Damage per second is temp / 50, so a temperature of 3700 deals 74 per second.
            HaunebuObj.GetComponent<HaunebulControl>().GetDamage((temp / 50) * Time.deltaTime);
            ToggleTempLight();

            if(!ImageTempAlert.GetComponent<AudioSource>().isPlaying)
                ImageTempAlert.GetComponent<AudioSource>().Play();
        }
        else
        {
            TempAlert = false;
            ImageTempAlert.sprite = LightOff;

            if (ImageTempAlert.GetComponent<AudioSource>().isPlaying)
                ImageTempAlert.GetComponent<AudioSource>().Stop();
        }

        // Reaching the upper clamp deals 1000000 damage in a single frame.
        if (temp >= 4800) HaunebuObj.GetComponent<HaunebulControl>().GetDamage(1000000);

        // The bar is 0.018 units tall per life point, so life 100 gives 1.8.
        Shields.sizeDelta = new Vector2(Shields.sizeDelta.x, 0.018f * HaunebuObj.GetComponent<HaunebulControl>().life);
    }

    public void ToggleRadio()
    {
        Radio = !Radio;
        DisplaySwitch(Radio, ImageRadio);
        ImageRadio.GetComponent<AudioSource>().Play();

        if (Radio) AudioRadio.Play();
        else AudioRadio.Pause();
    }
    
    private void DisplaySwitch(bool _value, Image _image)
    {
        if (_value) _image.sprite = SwitchOn;
        else _image.sprite = SwitchOff;
    }

    private void ToggleTempLight()
    {
        // The light changes at most every 0.5 seconds. The timer keeps its value while the
        // temperature is below the threshold.
        tempTimer += Time.deltaTime;

        if (tempTimer < 0.5f) return;

        tempTimer = 0;

        // The sprite is chosen from the flag before the flag flips.
        if (TempAlert) ImageTempAlert.sprite = LightOn;
        else ImageTempAlert.sprite = LightOff;

        TempAlert = !TempAlert;
    }

    public void ToggleLandingGear()
    {
        LandingGear = !LandingGear;
        DisplaySwitch(LandingGear, ImageLandingGear);
        // The switch state goes straight into the animator bool "einfahren", which the temperature
        // and landed checks read back.
        HaunebuObj.GetComponent<HaunebulControl>().LandingGear.SetBool("einfahren", LandingGear);
        ImageLandingGear.GetComponent<AudioSource>().Play();
    }

    public void ToggleGravity()
    {
        HaunebuObj.GetComponent<Rigidbody>().useGravity = !HaunebuObj.GetComponent<Rigidbody>().useGravity;

        // Turning gravity off also makes the body kinematic for 0.1 seconds until ResetKinematic
        // clears it again.
        if(!HaunebuObj.GetComponent<Rigidbody>().useGravity)
        {
            HaunebuObj.GetComponent<Rigidbody>().isKinematic = true;
            Invoke("ResetKinematic", 0.1f);
        }

        DisplaySwitch(HaunebuObj.GetComponent<Rigidbody>().useGravity, ImageGravity);
    }

    private void ResetKinematic()
    {
        HaunebuObj.GetComponent<Rigidbody>().isKinematic = false;
    }
}
