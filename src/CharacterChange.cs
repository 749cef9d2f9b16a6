/*
 * Lets the player swap to another avatar model by clicking this object while the LocalAvatar is
 * within 3 units of it. activeSwitch drives the transition: phase 1 narrows the main camera's
 * field of view to 1, then SwitchCharakter replaces the avatar with GameManager.Models[ModelID]
 * and carries its stats over, and phase 2 widens the view back to 60. StaticVar.modelID holds the
 * model in use, and CheckModelID compares it with ModelID to choose the video clip.
 */
using UnityEngine;
using UnityEngine.Video;
using Hydroform;

public class CharacterChange : MonoBehaviour
{
    [Header("Parameter")]
    public GameManager GameManager;

    [Header("Videos")]
    public VideoPlayer Player;
    public VideoClip Rauschen;
    public VideoClip Avatar;
    public GameObject[] OtherPlayers;

    /// <summary>
    /// 0 is idle, 1 is zooming in and 2 is zooming out. Update does nothing at 0, and OnMouseDown
    /// starts a switch only from 0.
    /// </summary>
    private int activeSwitch = 0;
    private float timer = 0;

    public int ModelID = -1;
    public float ZoomFactor = 10;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("CheckModelID", 0.5f);
    }

    public void CheckModelID()
    {
        if (StaticVar.modelID == ModelID)
        {
            Player.clip = Rauschen;
        }
        else
        {
            Player.clip = Avatar;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(activeSwitch == 0)
        {
            return;
        }

        // Phase 1 ends only when the field of view reaches 1. The view only narrows if ZoomFactor
        // is positive.
        if (activeSwitch == 1 && Camera.main.GetComponent<Camera>().fieldOfView > 1)
        {
            // The view narrows by ZoomFactor degrees per second, so at the default 10 the trip
            // from 60 to 1 takes about 5.9 s. The clamp stops it at 1, so the next frame takes the
            // switch branch.
            Camera.main.GetComponent<Camera>().fieldOfView -= Time.deltaTime*ZoomFactor;
            Camera.main.GetComponent<Camera>().fieldOfView = Mathf.Clamp(Camera.main.GetComponent<Camera>().fieldOfView, 1, 60);
        }
        else if (activeSwitch == 1 && Camera.main.GetComponent<Camera>().fieldOfView <= 1)
        {
            //change modelID
            activeSwitch = 2;
            // activeSwitch is set to 2 before the call, so the model is swapped in one frame only.
            SwitchCharakter();
        }else if(activeSwitch == 2 && Camera.main.GetComponent<Camera>().fieldOfView < 60)
        {
            Camera.main.GetComponent<Camera>().fieldOfView += Time.deltaTime * ZoomFactor;
        }
        else if (activeSwitch == 2 && Camera.main.GetComponent<Camera>().fieldOfView >= 60)
        {
            activeSwitch = 0;
            // Phase 2 widens without a clamp and can pass 60 in its last frame, so this pulls the
            // value back to exactly 60.
            Camera.main.GetComponent<Camera>().fieldOfView = Mathf.Clamp(Camera.main.GetComponent<Camera>().fieldOfView, 1, 60);
        }
    }

    private void OnMouseDown()
    {
        if (StaticVar.modelID == ModelID) { return; }

        GameObject ap = GameObject.FindGameObjectWithTag("LocalAvatar");

        if (Vector3.Distance(ap.transform.position, transform.position) > 3)
        {
            return;
        }

        if (activeSwitch != 0)
        {
            return;
        }

        GetComponent<AudioSource>().Play();
        activeSwitch = 1;
    }

    void SwitchCharakter()
    {
        GameObject currentModel = GameObject.FindGameObjectWithTag("LocalAvatar");
        float currentLife = currentModel.GetComponent<AvatarInformation>().life;
        int currentWeapon = currentModel.GetComponent<AvatarInformation>().weaponID;
        int currentDynamit = currentModel.GetComponent<AvatarInformation>().dynamit;
        int currentGlauboli = currentModel.GetComponent<AvatarInformation>().glauboli;
        // This is set before Instantiate and Schwurbler, because both read StaticVar.modelID.
        StaticVar.modelID = ModelID;
        // The new model is spawned under the old one so it starts at the old model's place.
        // Setting its parent below keeps its world position, and destroying the old model then
        // does not take the new one with it.
        GameObject newModel = Instantiate(GameManager.Models[StaticVar.modelID], currentModel.transform);
        newModel.GetComponent<AvatarInformation>().life = currentLife;
        newModel.GetComponent<AvatarInformation>().LoadWeapon(currentWeapon);
        newModel.GetComponent<AvatarInformation>().dynamit = currentDynamit;
        newModel.GetComponent<AvatarInformation>().glauboli = currentGlauboli;
        newModel.AddComponent<AudioListener>();
        newModel.AddComponent<BuoyController>();
        newModel.transform.parent = currentModel.transform.parent;
        GameManager.ModelInstance = newModel;
        GameManager.Schwurbler();
        Destroy(currentModel);
        GameManager.GameTimer += 300;
        Camera.main.GetComponent<FlatCamera>().target = newModel.GetComponent<AvatarInformation>().CameraTargetingPostion.transform; ;

        // This station and every object in OtherPlayers re-pick their clip against the new model
        // ID.
        CheckModelID();
        foreach (GameObject g in OtherPlayers)
        {
            g.GetComponent<CharacterChange>().CheckModelID();
        }
    }
}
