using UnityEngine;

/// <summary>
/// Links a boss to its intro camera, canvas swap and gate, using PlayerPrefs keys to restore state
/// on load.
/// </summary>
public class BossFightManager : MonoBehaviour {
    // BossFightManager manages the bool values for boss fights and the cameras and gates.

    [Header("Boss")]
    public bool bossFightActive = false;
    public GameObject Boss;

    [Header("Cameras")]
    public GameObject MainCam;
    public GameObject BossCam;

    [Header("Gate")]
    public GameObject Gate;

    [Header("Canvases")]
    public GameObject CanvasStandard;
    public GameObject CanvasBoss;

    [Header("Activation Parameter")]
    public string activationString = string.Empty;
    public string ownString = string.Empty;
    public float resetTimer = 10f;

    // Start is called before the first frame update
    void Start() {
        // An empty activationString turns off restoring on load.
        if (activationString == string.Empty) return;
        // Missing PlayerPrefs keys read as 0. The boss comes back when its prerequisite key is 1
        // and its own key is still 0.
        if (PlayerPrefs.GetInt(activationString) == 1 && PlayerPrefs.GetInt(ownString) == 0) ReactivateBoss();
    } // end func

    // Update is called once per frame
    void Update() {
    } // end func

    /// <summary>
    /// An active BossCam means the intro is already running, and returning stops a second ResetCam
    /// from being queued.
    /// </summary>
    public void ActivateBoss() {
        // Boss is coming
        if (BossCam.activeSelf) return;
        bossFightActive = true;

        MainCam.SetActive(false);
        BossCam.SetActive(true);

        CanvasStandard.SetActive(false);
        CanvasBoss.SetActive(true);

        Gate.SetActive(false);
        // Giving the NPC bossStart as its target sets the boss moving.
        Boss.GetComponent<NPC_Navigation>().target = Boss.GetComponent<NPC_Navigation>().bossStart;

        // The intro view lasts resetTimer seconds, while bossFightActive stays true.
        Invoke("ResetCam", resetTimer);
    } // end func

    public void ReactivateBoss() {
        // Is used when the player got the hexchen luna sign but died
        Gate.SetActive(false);
        Boss.GetComponent<NPC_Navigation>().target = Boss.GetComponent<NPC_Navigation>().bossStart;
    }

    void ResetCam() {
        // Reset the camera after a few seconds
        MainCam.SetActive(true);
        BossCam.SetActive(false);
        CanvasStandard.SetActive(true);
        CanvasBoss.SetActive(false);
    } // end func

    public void StartBossFight() {
        // Gate closes
        if (Gate) Gate.SetActive(true);
    } // end func

    public void ReOpenGate() {
        // After the player dies during a fight, the boss is fully healed and the gate opened so
        // the fight can be started again.
        if (!bossFightActive) return;

        Boss.GetComponent<NPC_Navigation>().life = Boss.GetComponent<NPC_Navigation>().maxLife;

        Gate.SetActive(false);
    } // end func
} // end class
