/*
 * Plays a one-time quest sequence. The first time the local avatar enters the trigger, it shows
 * LaufschriftQuest, hides the standard canvas and switches the music. After 43 seconds it restores
 * the canvas and the standard music.
 */
using UnityEngine;

public class QuestTrigger : MonoBehaviour {

	[Header("Parameter")]
    public int IsActive;

    [Header("Music")]
    public AudioClip LaufschriftClip;
    public AudioClip StandardClip;
    public AudioSource MusicEmitter;

    [Header("UI Elements")]
    public GameObject LaufschriftQuest;
    public GameObject CanvasStandard;

    public string ActivationString = string.Empty;

    private GameObject LocalPlayer;

    void Start()
    {
        // GetInt returns 0 for a missing key, so a new save starts inactive, while a stored 1
        // skips the sequence in later sessions.
        IsActive = PlayerPrefs.GetInt(ActivationString);
    }

    void Update()
    {
        if (!LocalPlayer) {
            LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
        }
    }

    void OnTriggerEnter(Collider entity)
    {
        if (IsActive == 1) { return; }
        if (entity.tag != "LocalAvatar") { return; }

        IsActive = 1;
        PlayerPrefs.SetInt(ActivationString, 1);

        LaufschriftQuest.SetActive(true);
        CanvasStandard.SetActive(false);
        MusicEmitter.clip = LaufschriftClip;
        MusicEmitter.Play();
        Invoke("ResetTrigger", 43f);
    }

    void ResetTrigger() {
        LaufschriftQuest.SetActive(false);
        CanvasStandard.SetActive(true);
        MusicEmitter.clip = StandardClip;
        MusicEmitter.Play();
    }

}
