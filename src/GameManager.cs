/*
 * Runs the game scene around the player's avatar. Start restores the saved session from
 * PlayerPrefs, spawns the avatar under SpawnPoint, and points the camera and the audio listener at
 * it; SaveData writes the same keys back when the application quits. Each frame Update refreshes
 * both loot texts, advances the Rahu transport and, while timerActive is set, the game timer. The
 * Home key starts the transport, which lifts Rahu for about 3 s. ResetPlayer then sends the avatar
 * to RespawnPoint with 300 s added to the timer and resets the gates, elevator, submarine and bus.
 */
using UnityEngine;
using UnityEngine.UI;
using Hydroform;

public class GameManager : MonoBehaviour
{
    [Header("Spawn")]
    public GameObject SpawnPoint;
    public GameObject RespawnPoint;

    [Header("Cameras")]
    public GameObject MainCamera;

    [Header("Models")]
    public GameObject[] Models;
    public GameObject ModelInstance;

    [Header("Gametimer")]
    public bool timerActive = false;
    public float GameTimer = 0;
    public Text TextTimer;

    [Header("Minimap")]
    public GameObject Minimap;

    [Header("Rahu-Transport")]
    public bool RahuTransport = false;
    public GameObject RahuCam;
    public GameObject Rahu;
    public GameObject CanvasStandard;
    public ElevatorSystem ES;
    public SubmarineControl Submarine;
    public BusControl Bus;

    [Header("Loot")]
    public Text TextLootStandard;
    public Text TextLootFlak;

    [Header("MusicEmitter")]
    public AudioSource musicEmitter;

    [Header("Bosses")]
    public GameObject Harald;
    public GameObject Hexchen;
    public GameObject Flo;

    public RenderTexture rt;
    // Start is called before the first frame update
    void Start()
    {
        //laden
        GameTimer = PlayerPrefs.GetFloat("GameTimer");
        DisplayGameTimer();
        // GetInt returns 0 for a missing key. A saved ID of 0, or no save at all, therefore keeps
        // the StaticVar.modelID already set, for example by the selection screen.
        int newModelID = PlayerPrefs.GetInt("ModelID");
        if (newModelID != 0)
        {
            StaticVar.modelID = newModelID;
        }

        ModelInstance = Instantiate(Models[StaticVar.modelID], SpawnPoint.transform);
        ModelInstance.GetComponent<AvatarInformation>().screws = PlayerPrefs.GetInt("Screws");
        Vector3 ModelPosition = new Vector3(PlayerPrefs.GetFloat("x"), PlayerPrefs.GetFloat("y"), PlayerPrefs.GetFloat("z"));

        // A Life of 0 means there is no save or the saved avatar was dead. The avatar then gets
        // 100 life and only its position is chosen: SpawnPoint when x is 0 and RespawnPoint
        // otherwise. Weapon, dynamit and glauboli are not loaded in this case.
        if (PlayerPrefs.GetFloat("Life") == 0)
        {
            ModelInstance.GetComponent<AvatarInformation>().life = 100;
            if (PlayerPrefs.GetFloat("x") == 0)
            {
                ModelInstance.transform.position = SpawnPoint.transform.position;
            }
            else
            {
                ModelInstance.transform.position = RespawnPoint.transform.position;
            }
        }
        else
        {
            ModelInstance.GetComponent<AvatarInformation>().life = PlayerPrefs.GetFloat("Life");
            ModelInstance.GetComponent<AvatarInformation>().LoadWeapon(PlayerPrefs.GetInt("WeaponID"));
            ModelInstance.GetComponent<AvatarInformation>().dynamit = PlayerPrefs.GetInt("Dynamit");
            ModelInstance.GetComponent<AvatarInformation>().glauboli = PlayerPrefs.GetInt("Glauboli");
            // SaveData stores the position as localPosition under SpawnPoint, so it is restored
            // the same way.
            ModelInstance.transform.localPosition = ModelPosition;

            if (PlayerPrefs.GetInt("Generator") == 1)
            {
                ModelInstance.GetComponent<AvatarInformation>().Generator = true;
            }
        }

        Camera.main.GetComponent<FlatCamera>().target = ModelInstance.GetComponent<AvatarInformation>().CameraTargetingPostion.transform; ;
        // The listener moves from the camera to the avatar, so only one AudioListener stays
        // active.
        Destroy(Camera.main.GetComponent<AudioListener>());
        ModelInstance.AddComponent<AudioListener>();
        Schwurbler();
    }

    /// <summary>
    /// Runs at Start and after each model swap. The Schwurbler whose ID matches StaticVar.modelID
    /// is the one left hidden, and each object gets its own random Animator speed.
    /// </summary>
    public void Schwurbler()
    {
        GameObject[] schwurbler = GameObject.FindGameObjectsWithTag("Schwurbler");
        foreach (GameObject sw in schwurbler)
        {
            sw.SetActive(true);
            sw.GetComponent<Animator>().speed = Random.Range(0.8f, 1.2f);
            if (sw.GetComponent<Schwurbler>().schwurblerID == StaticVar.modelID)
            {
                sw.SetActive(false);
            }
        }

        ModelInstance.AddComponent<BuoyController>();
    }

    private void OnApplicationQuit()
    {
        SaveData();
    }

    // Update is called once per frame
    void Update()
    {
        TextLootStandard.text = ModelInstance.GetComponent<AvatarInformation>().screws.ToString();
        TextLootFlak.text = ModelInstance.GetComponent<AvatarInformation>().screws.ToString();
        // The transport runs before the timer check, so it also works while the timer is stopped.
        RahuTransportFunc();

        if (!timerActive)
            return;

        GameTimer += Time.deltaTime;
        DisplayGameTimer();
    }

    void RahuTransportFunc()
    {
        if(Input.GetKeyDown(KeyCode.Home) && !RahuTransport && ModelInstance.activeSelf)
        {

            // The transport can start only while none of Harald, Hexchen and Flo has a target.
            // Starting it also reopens every BossFightManager gate at once.
            if (!(Harald.GetComponent<NPC_Navigation>().target) && !(Hexchen.GetComponent<NPC_Navigation>().target) && !(Flo.GetComponent<KingFlo>().Target))
            {
                RahuTransport = true;

                GameObject[] bfms = GameObject.FindGameObjectsWithTag("BossFightManager");
                foreach (GameObject g in bfms)
                {
                    g.GetComponent<BossFightManager>().ReOpenGate();
                }
            }
        }

        // While idle, Rahu is hidden and reset once. Later frames return early because Rahu is
        // already inactive.
        if (!RahuTransport)
        {
            if (!Rahu.activeSelf)
                return;
            Rahu.SetActive(false);
            RahuCam.SetActive(false);
            Rahu.transform.localPosition = Vector3.zero;
        }
        else
        {
            if (!Rahu.activeSelf)
            {
                Rahu.SetActive(true);
                RahuCam.SetActive(true);
                CanvasStandard.SetActive(false);
            }

            // Rahu rises one unit per second, so from 0 it reaches 2.95 after about 2.95 s. Each
            // background colour channel drops by deltaTime/2.95 per frame, which is about 1 in
            // total over the rise.
            if(Rahu.transform.localPosition.y < 2.95f)
            {

                Rahu.transform.localPosition = new Vector3(0, Rahu.transform.localPosition.y + Time.deltaTime, 0);
                // Snapping to exactly 2.95 makes the check above fail from the next frame on, so
                // ResetPlayer is scheduled only once, one second later.
                if (Rahu.transform.localPosition.y > 2.95f){
                    Rahu.transform.localPosition = new Vector3(0, 2.95f, 0);
                    Invoke("ResetPlayer", 1);
                }
                RahuCam.GetComponent<Camera>().backgroundColor = new Color(RahuCam.GetComponent<Camera>().backgroundColor.r - Time.deltaTime/2.95f, RahuCam.GetComponent<Camera>().backgroundColor.g - Time.deltaTime / 2.95f, RahuCam.GetComponent<Camera>().backgroundColor.b - Time.deltaTime / 2.95f);
            }
        }
    }

    /// <summary>
    /// Ends the transport: with RahuTransport false and Rahu inactive, RahuTransportFunc idles
    /// again. The elevator is changed only when its status is above 0. The camera background goes
    /// back to the colour the fade starts from.
    /// </summary>
    void ResetPlayer()
    {
        RahuTransport = false;
        ModelInstance.transform.position = RespawnPoint.transform.position;
        GameTimer += 300;
        DisplayGameTimer();
        Rahu.SetActive(false);
        RahuCam.SetActive(false);
        CanvasStandard.SetActive(true);

        if (ES.ElevatorStatus > 0)
        {
            ES.ChangeElevatorStatus(1);
        }
        Rahu.transform.localPosition = new Vector3(0, 0, 0);
        RahuCam.GetComponent<Camera>().backgroundColor = new Color(128f/255, 192f/255, 1f);

        //Alle Tore öffnen
        GameObject[] bfms = GameObject.FindGameObjectsWithTag("BossFightManager");
        foreach(GameObject g in bfms)
        {
            g.GetComponent<BossFightManager>().ReOpenGate();
        }
        Submarine.ResetSubmarine();
        Bus.ResetBus();

        GameObject.Find("PanelBossfights").GetComponent<BossfightUI>().BossFightBreak();
    }

    void DisplayGameTimer()
    {
        // Splits whole seconds into hours, minutes and seconds: 3725 gives 1, 2 and 5, shown as
        // 01:02:05. Hours of 100 or more show with three digits.
        int t = (int)GameTimer;
        int h = t/3600;
        int m = (t-h*3600)/60;
        int s = t - h*3600 - m*60;
        string hText = h.ToString();
        if (h < 10)
        {
            hText = "0" + hText;
        }
        string mText = m.ToString();
        if (m < 10)
        {
            mText = "0" + mText;
        }
        string sText = s.ToString();
        if (s < 10)
        {
            sText = "0" + sText;
        }

        TextTimer.text = hText + ":" + mText + ":" + sText;
    }

    void SaveData()
    {
        // While the avatar object is inactive, the glauboli count is read from the BusControl on
        // the BusPrefab object instead of from the avatar.
        int glaubKeep = -1;
        if (!ModelInstance.activeSelf)
        {
            glaubKeep = GameObject.Find("BusPrefab").GetComponent<BusControl>().glauboli;
        }
        else
        {
            glaubKeep = ModelInstance.GetComponent<AvatarInformation>().glauboli;
        }

        ModelInstance.SetActive(true);
        PlayerPrefs.SetInt("ModelID", StaticVar.modelID);
        PlayerPrefs.SetInt("Screws", ModelInstance.GetComponent<AvatarInformation>().screws);
        PlayerPrefs.SetFloat("GameTimer", GameTimer);
        PlayerPrefs.SetFloat("Life", ModelInstance.GetComponent<AvatarInformation>().life);
        PlayerPrefs.SetInt("WeaponID", ModelInstance.GetComponent<AvatarInformation>().weaponID);
        PlayerPrefs.SetInt("Dynamit", ModelInstance.GetComponent<AvatarInformation>().dynamit);
        if (ModelInstance.GetComponent<AvatarInformation>().Generator)
        {
            PlayerPrefs.SetInt("Generator", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Generator", 0);
        }
        PlayerPrefs.SetInt("Glauboli", glaubKeep);

        // A mounted avatar is moved under SpawnPoint and onto RespawnPoint, so the local position
        // saved below is relative to SpawnPoint, as Start expects.
        if (ModelInstance.GetComponent<AvatarController>().haunebuMounted)
        {
            ModelInstance.transform.parent = SpawnPoint.transform;
            ModelInstance.transform.position = RespawnPoint.transform.position;
        }
        PlayerPrefs.SetFloat("x", ModelInstance.transform.localPosition.x);
        PlayerPrefs.SetFloat("y", ModelInstance.transform.localPosition.y);
        PlayerPrefs.SetFloat("z", ModelInstance.transform.localPosition.z);

        //Save Settings
        PlayerPrefs.SetFloat("xSensMouse", Camera.main.GetComponent<FlatCamera>().xSpeed);
        // SettingsMenuUI reads these settings keys back in its Start.
        PlayerPrefs.SetFloat("ySensMouse", Camera.main.GetComponent<FlatCamera>().ySpeed);
        PlayerPrefs.SetInt("zoomSensMouse", Camera.main.GetComponent<FlatCamera>().zoomRate);
        PlayerPrefs.SetFloat("yInvert", Camera.main.GetComponent<FlatCamera>().yInvert);
        PlayerPrefs.SetFloat("volume", AudioListener.volume);
        PlayerPrefs.SetFloat("musicVolume", musicEmitter.volume);
        int mma = 0;
        if (Minimap.activeSelf)
        {
            mma = 1;
        }
        PlayerPrefs.SetInt("minimap", mma);
    }
}
