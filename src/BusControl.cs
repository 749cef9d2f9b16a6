/*
 * Clicking the bus from within 3 units mounts it: the local player is hidden, and the cameras,
 * canvases and audio listener are swapped. Update meters a free-energy reserve and grants control
 * only while the bus is mounted with energy left. Glauboli are copied from the player's
 * AvatarInformation on mounting, spent by Refill and copied back on exit. On exit the player is
 * placed on the navmesh near ExitPoint. A radar reading stored by SavePicture is shown by RadarUI
 * on the next exit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class BusControl : MonoBehaviour
{
    [Header("Parameter")]
    public bool isMounted;
    public float speed;
    public Transform ExitPoint;

    [Header("Cameras")]
    public GameObject MainCamera;
    public GameObject BusCamera;

    [Header("Canvases")]
    public GameObject CanvasMain;
    public GameObject CanvasBus;
    public Slider SliderFlatOBoost;

    [Header("Free Energy")]
    public float freeEnergy;
    public int glauboli;
    public Text Glauboli;
    public Slider SliderFreeEnergy;

    [Header("Moon")]
    public SepticMoonLight MoonLight;

    [Header("Radar")]
    public float RadarSpeed;
    public string PictureName;
    public RenderTexture Picture;
    public RadarUI RadarUI;

    Vector3 startPosition;
    Vector3 startEulerAngles;

    GameObject LocalPlayer;

    float freeEnergyTimer = 0;

    [Header("Flat-O-Booster")]
    public float flatOBoost = 1;
    
    public float maxFreeEnergy = 400;

    private void Start()
    {
        GetComponent<RCC_CarControllerV3>().useDamage = false;
        startPosition = transform.position;
        startEulerAngles = transform.eulerAngles;
    }

    private void Update()
    {
        speed = GetComponent<RCC_CarControllerV3>().speed;

        CanvasBus.transform.GetChild(0).GetComponent<TachoGUI>().speed = speed;

        Glauboli.text = glauboli.ToString();

        SliderFreeEnergy.value = freeEnergy;

        freeEnergyTimer += Time.deltaTime;

        // Every 0.25 s, moving (speed above 0.1) costs 1 energy and standing adds 0.25. A 10 s
        // drive therefore uses 40 energy, and winning those 40 back takes 40 s of standing.
        if (freeEnergyTimer >= 0.25f)
        {
            freeEnergyTimer = 0;

            if (speed > 0.1f && freeEnergy > 0)
            {
                freeEnergy -= 1;

                if (freeEnergy < 0)
                {
                    freeEnergy = 0;
                }
            }
            else if (speed <= 0.1f && freeEnergy < maxFreeEnergy)
            {
                freeEnergy += 0.25f;

                if (freeEnergy > maxFreeEnergy)
                {
                    freeEnergy = maxFreeEnergy;
                }
            }
        }

        // With the reserve at zero, control is removed even while mounted, and Refill then returns
        // early because it checks canControl.
        if (isMounted && freeEnergy > 0)
        {
            GetComponent<RCC_CarControllerV3>().canControl = true;
        }
        else
        {
            GetComponent<RCC_CarControllerV3>().canControl = false;
        }

        SliderFlatOBoost.value = flatOBoost;

        // The boost recharges at 0.01 per second, so an empty charge needs 100 s before Boost can
        // be used again.
        if (flatOBoost < 1)
        {
            flatOBoost += Time.deltaTime * 0.01f;
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            Refill();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ExitVehicle();
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            Boost();
        }
    }

    /// <summary>
    /// Mounting is refused while the bus is already controllable or while the player is more than 3
    /// units away.
    /// </summary>
    void OnMouseDown()
    {
        if (GetComponent<RCC_CarControllerV3>().canControl)
        {
            return;
        }

        if (!LocalPlayer)
        {
            LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
        }

        if(Vector3.Distance(LocalPlayer.transform.position, transform.position) > 3f)
        {
            return;
        }

        glauboli = LocalPlayer.GetComponent<AvatarInformation>().glauboli;

        isMounted = true;
        GetComponent<RCC_CarControllerV3>().useDamage = true;
        MainCamera.SetActive(false);
        BusCamera.SetActive(true);
        // SetCamera runs 0.1 s after the bus camera is switched on and sets its angles to 180 and
        // 13.
        Invoke("SetCamera", 0.1f);
        LocalPlayer.SetActive(false);
        GetComponent<AudioListener>().enabled = true;
        CanvasMain.SetActive(false);
        CanvasBus.SetActive(true);
        MoonLight.entityInMoonLight = null;
    }

    void SetCamera()
    {
        BusCamera.GetComponent<FlatCamera>().xDeg = 180;
        BusCamera.GetComponent<FlatCamera>().yDeg = 13;
    }

    /// <summary>
    /// Returns the bus to the position and rotation recorded in Start. It needs a full charge and a
    /// mounted player, and it spends the whole charge.
    /// </summary>
    public void Boost()
    {
        if (flatOBoost < 1f || !isMounted)
        {
            return;
        }

        transform.position = startPosition;
        transform.eulerAngles = startEulerAngles;

        flatOBoost = 0;
    }

    /// <summary>
    /// Unlike Boost, this has no conditions, leaves the boost fully charged and empties the energy
    /// reserve.
    /// </summary>
    public void ResetBus()
    {
        transform.position = startPosition;
        transform.eulerAngles = startEulerAngles;
        flatOBoost = 1f;
        freeEnergy = 0;
    }

    /// <summary>
    /// Each Glauboli adds 5% of maxFreeEnergy, which is 20 with the default 400, clamped at the
    /// maximum.
    /// </summary>
    public void Refill()
    {
        if (!GetComponent<RCC_CarControllerV3>().canControl)
        {
            return;
        }

        if(glauboli == 0)
        {
            return;
        }

        glauboli -= 1;
        freeEnergy += (maxFreeEnergy * 0.05f);

        if (freeEnergy > maxFreeEnergy)
        {
            freeEnergy = maxFreeEnergy;
        }
    }

    /// <summary>
    /// Leaving needs a speed of at most 1, a mounted player and a navmesh point within 1 unit of
    /// ExitPoint; if any is missing, nothing changes.
    /// </summary>
    public void ExitVehicle()
    {
        if(speed > 1)
        {
            return;
        }

        if (!isMounted)
        {
            return;
        }

        Vector3 navmeshPoint;
        NavMeshHit hit;
        // An area mask of -1 accepts every navmesh area.
        if (NavMesh.SamplePosition(ExitPoint.position, out hit, 1, -1))
        {
            navmeshPoint = hit.position;
        }
        else
        {
            return;
        }

        isMounted = false;
        GetComponent<RCC_CarControllerV3>().useDamage = false;
        MainCamera.SetActive(true);
        BusCamera.SetActive(false);
        LocalPlayer.SetActive(true);
        LocalPlayer.transform.position = navmeshPoint;
        GetComponent<AudioListener>().enabled = false;
        CanvasMain.SetActive(true);
        CanvasBus.SetActive(false);
        LocalPlayer.GetComponent<AvatarInformation>().glauboli = glauboli;

        // A RadarSpeed of 0 means no picture is waiting to be shown.
        if(RadarSpeed == 0)
        {
            return;
        }

        RadarUI.ShowRadar(RadarSpeed, PictureName, Picture);
        RadarSpeed = 0;
    }

    /// <summary>
    /// Stores the current speed together with the picture, for RadarUI to display on the next exit.
    /// </summary>
    public void SavePicture(string _name, RenderTexture _picture)
    {
        RadarSpeed = speed;
        PictureName = _name;
        Picture = _picture;
    }
}
