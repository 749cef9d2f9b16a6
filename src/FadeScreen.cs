/*
 * Drives a black full-screen Image that fades out at 0.2 alpha per second. Any key, or 85 seconds
 * passing, switches it to fade back in at 0.5 per second while the AudioSource volume drops, and
 * scene index 2 loads once it is fully opaque.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeScreen : MonoBehaviour
{
    [Header("Parameter")]
    public bool fadeIn = true;

    private void Start()
    {
        Invoke("AutomaticFadeOut", 85);
    }

    private void Update()
    {
        if(Input.anyKey)
        {
            // Nothing sets fadeIn back to true, so a key press commits to leaving the scene.
            fadeIn = false;
        }

        if (fadeIn)
        {
            if (GetComponent<Image>().color.a > 0)
                GetComponent<Image>().color = new Color(0, 0, 0, GetComponent<Image>().color.a - (Time.deltaTime * 0.2f));
        }
        else
        {
            if(GetComponent<Image>().color.a < 1)
            {
                // From alpha 0 this takes two seconds, during which the volume falls by 1.5.
                GetComponent<Image>().color = new Color(0, 0, 0, GetComponent<Image>().color.a + (Time.deltaTime * 0.5f));
                GetComponent<AudioSource>().volume -= (Time.deltaTime * 0.75f);
            }
            else
                Application.LoadLevel(2);
        }
    }

    private void AutomaticFadeOut()
    {
        fadeIn = false;
    }
}
