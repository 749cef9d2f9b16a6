/*
 * Every frame turns the submarine dashboard needles from SubmarineControl's depth, rudders and
 * requested speed, and shows the absolute current speed as two digits. ChangeSpeed is the
 * telegraph input: it turns the telegraph to a fixed angle, passes the speed to the controller and
 * plays a sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class SubmarineUI : MonoBehaviour
{
    [Header("Submarine")]
    public SubmarineControl Controller;

    [Header("UI Elements")]
    public RectTransform DepthGaugeNeedle;
    public RectTransform DepthRuderNeedle;
    public RectTransform SideRuderNeedle;
    public RectTransform RPMNeedle;
    public RectTransform MachineTelegraph;
    public Text TextDezi;
    public Text TextEiner;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The scale is linear: depth 34 gives 140 degrees and 68 gives 280.
        DepthGaugeNeedle.localEulerAngles = new Vector3(0, 0, (Controller.depth / 68)* 280);
        DepthRuderNeedle.localEulerAngles = new Vector3(0, 0, (Controller.depthRuder / 10) * 90);
        // The rudder angle comes in as 0 to 360, so values over 180 become negative. For example,
        // 350 gives -10 and a needle angle of about -50.9 degrees.
        float sR = Controller.sideRuder;
        if(sR > 180)
        {
            sR -= 360;
        }
        SideRuderNeedle.localEulerAngles = new Vector3(0, 0, (sR/27.5f) * 140);
        
        if(Controller.requestedSpeed != 0)
        {
            float sFaktor = 1;
            if(Controller.requestedSpeed < 0)
            {
                sFaktor = 1.75f;
            }
            // Reverse is scaled by 1.75, so -8 gives -80 - 8/14*185*1.75 = -265, the same as 14
            // ahead. Up to 3 degrees of random jitter is added each frame.
            float RPMRot = -80 - (Mathf.Abs(Controller.requestedSpeed) / 14) * 185 * sFaktor + Random.RandomRange(-3f, 3f);
            RPMNeedle.localEulerAngles = new Vector3(0, 0, RPMRot);
        }
        else
        {
            RPMNeedle.localEulerAngles = Vector3.zero;
        }

        string textSpeed = Mathf.Abs(Controller.Speed).ToString("0");

        // The tens digit is fixed to "1", so the display covers 0 to 19. The rounded text decides,
        // so 9.5 shows as 10.
        if (textSpeed.Length > 1)
        {
            TextDezi.text = "1";
            // For a text such as 15, the second character is the ones digit.
            TextEiner.text = textSpeed[1].ToString();
        }
        else
        {
            TextDezi.text = "0";
            TextEiner.text = textSpeed[0].ToString();
        }
    }

    public void ChangeSpeed(float _speed)
    {
        // The cast truncates, so 2.5 is treated as 2. Values with no case leave the telegraph
        // where it is, but the full value still goes to requestedSpeed.
        int tempSpeed = (int)_speed;
        switch (tempSpeed)
        {
            case -8:
                MachineTelegraph.localEulerAngles = new Vector3(0, 0, 125);
                break;
            case -4:
                MachineTelegraph.localEulerAngles = new Vector3(0, 0, 100);
                break;
            case -2:
                MachineTelegraph.localEulerAngles = new Vector3(0, 0, 75);
                break;
            case -1:
                MachineTelegraph.localEulerAngles = new Vector3(0, 0, 50);
                break;
            case 0:
                MachineTelegraph.localEulerAngles = new Vector3(0, 0, 0);
                break;
            case 1:
                MachineTelegraph.localEulerAngles = new Vector3(0, 0, -47);
                break;
            case 3:
                MachineTelegraph.localEulerAngles = new Vector3(0, 0, -72);
                break;
            case 7:
                MachineTelegraph.localEulerAngles = new Vector3(0, 0, -96);
                break;
            case 14:
                MachineTelegraph.localEulerAngles = new Vector3(0, 0, -120);
                break;
        }

        Controller.requestedSpeed = _speed;
        GetComponent<AudioSource>().Play();
    }
}
