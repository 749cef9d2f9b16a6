/*
 * Clicking this character within 5 units of the local avatar plays a random talk clip with the
 * talking animation until the clip ends. If the avatar has screws and its life is not 100, one
 * screw is traded for full life, and the Klingel clip plays from a temporary emitter.
 */
using UnityEngine;

public class NPC_Peter : MonoBehaviour
{
    [Header("Audio Clips")]
    public AudioClip[] Clips;
    public AudioClip Klingel;
    public GameObject SoundEmitter;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnMouseDown()
    {
        var LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");

        if (Vector3.Distance(transform.position, LocalPlayer.transform.position) > 5.0f) return;

        // A click while a clip plays is ignored, so the talking flag is not cut short.
        if (GetComponent<AudioSource>().isPlaying) return;

        // Picks only from the first four entries of Clips.
        AudioClip currentClip = Clips[Random.Range(0, 4)];
        float length = currentClip.length;
        Invoke("ResetTalking", length);
        GetComponent<AudioSource>().clip = currentClip;
        GetComponent<AudioSource>().Play();
        GetComponent<Animator>().SetBool("talking", true);

        if (LocalPlayer.GetComponent<AvatarInformation>().screws <= 0 || LocalPlayer.GetComponent<AvatarInformation>().life == 100) return;

        LocalPlayer.GetComponent<AvatarInformation>().screws--;
        LocalPlayer.GetComponent<AvatarInformation>().life = 100;

        GameObject SoundEmitterCopy = (GameObject)Instantiate(SoundEmitter);
        SoundEmitterCopy.GetComponent<AudioSource>().clip = Klingel;
        // A spatial blend of 0 plays the clip in 2D, at the same volume wherever the listener is.
        SoundEmitterCopy.GetComponent<AudioSource>().spatialBlend = 0;
        SoundEmitterCopy.GetComponent<AudioSource>().Play();
        Destroy(SoundEmitterCopy, 3);
    }

    void ResetTalking()
    {
        GetComponent<Animator>().SetBool("talking", false);
    }
}
