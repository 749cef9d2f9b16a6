/*
 * Runs a scripted destruction of a globe or a van, chosen by isGlobe, and saves it in PlayerPrefs.
 * SwitchOnCamera starts the chain. It untags the local avatar and clears NPC targets within 25
 * units, then uses Invoke to call DestroyGlobe after 2 s and SwitchOffCamera after 7 s. That
 * schedules TriggerBoss 43 s later, and the tag comes back 15 s after that. If the saved flag is
 * set, Start shows the ruin at once.
 */
using UnityEngine;

public class GlobusSprengung : MonoBehaviour {
    public int isDestroyed = 0;
    public GameObject StanardCanvas;
    
    [Header("Objects")]
    public GameObject IntaktObj;
    public GameObject ExplosionObj;
    public GameObject RuinObj;
    public GameObject LaufschriftHarald;

    [Header("Music")]
    public AudioClip LaufschriftClip;
    public AudioClip StandardClip;
    public AudioSource MusicEmitter;

    [Header("Camera")]
    public GameObject GlobusCamera;

    [Header("Particle")]
    public GameObject ExplosionParticle;

    [Header("BossFightManager")]
    public BossFightManager BFM;
    public GameObject CanvasLuna;
    public ElevatorSystem ES;

    [Header("Parameter")]
    public bool isGlobe = true;

    GameObject LocalPlayer;

    // Start is called before the first frame update
    void Start() {
        if (isGlobe) isDestroyed = PlayerPrefs.GetInt("GlobusDestroyed");
        else isDestroyed = PlayerPrefs.GetInt("VanDestroyed");
        if (isDestroyed == 0) return;
        Destroy(IntaktObj);
        RuinObj.SetActive(true);
    } // end func

    // Update is called once per frame
    void Update() {
        // The avatar is looked up each frame until found; SwitchOnCamera dereferences it.
        if (!LocalPlayer) LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
    } // end func

    public void SwitchOnCamera() {
        // While untagged, DamageCollider and other LocalAvatar tag checks ignore the avatar until
        // LocalPlayerTag runs.
        LocalPlayer.tag = "Untagged";

        Collider[] overlappingPoints = Physics.OverlapSphere(LocalPlayer.transform.position, 25.0f);
        foreach (Collider entity in overlappingPoints) 
            if (entity.GetComponent<NPC_Navigation>()) entity.GetComponent<NPC_Navigation>().target = null;

        // When already destroyed, the camera sequence is not replayed and the tag comes back at once.
        if (isDestroyed == 1) { LocalPlayerTag(); return; }

        GlobusCamera.SetActive(true);
        StanardCanvas.SetActive(false);
        Invoke("DestroyGlobe", 2.0f);
        Invoke("SwitchOffCamera", 7.0f);
    } // end func

    public void DestroyGlobe() {
        // Zerstörung
        isDestroyed = 1;
        if (isGlobe) PlayerPrefs.SetInt("GlobusDestroyed", 1);
        else PlayerPrefs.SetInt("VanDestroyed", 1);

        // This leaves the same end state Start rebuilds from the saved flag: intact object gone,
        // ruin shown.
        Destroy(IntaktObj);
        RuinObj.SetActive(true);
        ExplosionObj.SetActive(true);
        Destroy(ExplosionObj, 1.0f);

        // Feuer
        ExplosionParticle.SetActive(true);
        Destroy(ExplosionParticle, 15.0f);
    } // end func

    void SwitchOffCamera() {
        // Camera wird deaktiviert
        GlobusCamera.SetActive(false);

        LaufschriftHarald.SetActive(true);

        MusicEmitter.clip = LaufschriftClip;
        MusicEmitter.Play();

        // Boss wird instantiiert
        Invoke("TriggerBoss", 43.0f);
    } // end func

    void TriggerBoss() {
        // Boss wird gespawnt
        if (BFM) BFM.ActivateBoss();
        else {
            // Without a BossFightManager, the Luna canvas is shown for 10 s and the elevator
            // status is set to 1.
            CanvasLuna.SetActive(true);
            Invoke("SwitchOffLuna", 10.0f);
            ES.ChangeElevatorStatus(1);
        }

        MusicEmitter.clip = StandardClip;
        MusicEmitter.Play();

        // Counting from SwitchOnCamera, the tag returns at 7 + 43 + 15 = 65 s.
        Invoke("LocalPlayerTag", 15.0f);
    } // end func

    void LocalPlayerTag() {
        LocalPlayer.tag = "LocalAvatar";
    } // end func

    void SwitchOffLuna() {
        // Hides the scrolling text shown in SwitchOffCamera and brings back the standard canvas.
        CanvasLuna.SetActive(false);
        LaufschriftHarald.SetActive(false);
        StanardCanvas.SetActive(true);
    } // end func
} // end class
