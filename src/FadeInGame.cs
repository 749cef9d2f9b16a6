/*
 * Fades out a black full-screen Image on this object once the loading screen is hidden and a
 * "LocalAvatar" object exists. After the fade it swaps the fade-in canvas for the standard one and
 * hands control of the avatar back. While the saved float "x" is 0, the avatar is held seated at a
 * fixed local position with gravity and collider off, and the TV plays. The hand-back waits for
 * standardCanvasActive, which any key or a timer from Start sets.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class FadeInGame : MonoBehaviour
{
    [Header("Parameter")]
    public GameObject CanvasFadeIn;
    public GameObject CanvasStandard;

    public GameObject LoadingScreen;
    public Rigidbody HansOpel;
    public VideoPlayer TV;

    private bool standardCanvasActive;
    private GameObject LocalPlayer;

    private void Start()
    {
        // The timer fires after 44 seconds when "x" is 0 and after 1 second otherwise.
        if (PlayerPrefs.GetFloat("x") == 0) Invoke("SetStandardCanvasFlag", 44);
        else Invoke("SetStandardCanvasFlag", 1);
    }

    private void Update()
    {
        // Nothing runs while the loading screen is up, so the fade cannot finish behind it.
        if (LoadingScreen.activeSelf == true) return;

        if (!LocalPlayer)
        {
            // The lookup repeats each frame until the avatar spawns, and the frame that finds it
            // returns before using it.
            LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
            return;
        }

        if (!HansOpel.useGravity) HansOpel.useGravity = true;

        // This runs every frame while "x" is 0 and comes before the hand-back block, so within one
        // frame the hand-back settings are applied last.
        if (PlayerPrefs.GetFloat("x") == 0)
        {
            LocalPlayer.GetComponent<Rigidbody>().useGravity = false;
            LocalPlayer.GetComponent<CapsuleCollider>().enabled = false;
            LocalPlayer.transform.localPosition = new Vector3(-0.366f, 0.328f, -1.463f);
            LocalPlayer.GetComponent<Animator>().SetBool("sitting", true);
            TV.Play();
        }

        if (Input.anyKey)
        {
            standardCanvasActive = true;
        }

        // Alpha drops by 1 per second, so from 1 it reaches 0 after about one second. The colour
        // is rebuilt as pure black each time.
        if (GetComponent<Image>().color.a > 0)
            GetComponent<Image>().color = new Color(0, 0, 0, GetComponent<Image>().color.a - (Time.deltaTime * 1f));

        // Both conditions must hold, so a key pressed early still waits for alpha to reach 0.
        if(GetComponent<Image>().color.a <= 0 && standardCanvasActive)
        {
            CanvasStandard.SetActive(true);
            CanvasFadeIn.SetActive(false);
            LocalPlayer.GetComponent<Rigidbody>().useGravity = true;
            LocalPlayer.GetComponent<CapsuleCollider>().enabled = true;
            LocalPlayer.GetComponent<Animator>().SetBool("sitting", false);
        }
    }

    private void SetStandardCanvasFlag()
    {
        standardCanvasActive = true;
    }
}
