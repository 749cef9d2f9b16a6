/*
 * Applies saved settings to the main camera's FlatCamera, the global AudioListener volume, the
 * music source and the minimap, and mirrors them on the sliders. The public methods are UI
 * callbacks that copy a slider value or flip a toggle on the live objects. DisplayTexture then
 * shows the on or off sprite for the Y inversion and minimap buttons. GameManager.SaveData writes
 * the keys read here.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuUI : MonoBehaviour
{
    [Header("AudioSource")]
    public AudioSource musicEmitter;

    [Header("UI Elements")]
    public GameObject SettingsObj;
    public Slider xSensMouse;
    public Slider ySensMouse;
    public Slider zoomSensMouse;
    public Slider volume;
    public Slider musicVolume;
    public Image buttonMouseYInverse;
    public Image buttonMinimap;
    public GameObject Minimap;

    [Header("Textures")]
    public Sprite buttonOff;
    public Sprite buttonOn;

    // Start is called before the first frame update
    void Start()
    {
        // A saved xSensMouse of 0, which is also what a missing key returns, skips all loading.
        // The minimap and the button sprites then keep their scene state.
        if(PlayerPrefs.GetFloat("xSensMouse") == 0)
        {
            return;
        }

        Camera.main.GetComponent<FlatCamera>().xSpeed = PlayerPrefs.GetFloat("xSensMouse");
        xSensMouse.value = PlayerPrefs.GetFloat("xSensMouse");
        Camera.main.GetComponent<FlatCamera>().ySpeed = PlayerPrefs.GetFloat("ySensMouse");
        ySensMouse.value = PlayerPrefs.GetFloat("ySensMouse");
        Camera.main.GetComponent<FlatCamera>().zoomRate = PlayerPrefs.GetInt("zoomSensMouse");
        zoomSensMouse.value = PlayerPrefs.GetInt("zoomSensMouse");
        Camera.main.GetComponent<FlatCamera>().yInvert = PlayerPrefs.GetFloat("yInvert");
        AudioListener.volume = PlayerPrefs.GetFloat("volume");
        volume.value = PlayerPrefs.GetFloat("volume");
        musicEmitter.volume = PlayerPrefs.GetFloat("musicVolume");
        musicVolume.value = PlayerPrefs.GetFloat("musicVolume");

        if(PlayerPrefs.GetInt("minimap") == 1)
        {
            Minimap.SetActive(true);
        }
        else
        {
            Minimap.SetActive(false);
        }

        DisplayTexture();
    }

    public void ToogleSettingsMenu()
    {
        SettingsObj.SetActive(!SettingsObj.activeSelf);
    }

    public void ChangeXSens()
    {
        Camera.main.GetComponent<FlatCamera>().xSpeed = xSensMouse.value;
    }
    public void ChangeYSens()
    {
        Camera.main.GetComponent<FlatCamera>().ySpeed = ySensMouse.value;
    }
    public void ChangeScrollSens()
    {
        // zoomRate is an int, so the cast cuts off the fraction: 3.7 becomes 3.
        Camera.main.GetComponent<FlatCamera>().zoomRate = (int)zoomSensMouse.value;
    }

    public void ChangeVolume()
    {
        AudioListener.volume = volume.value;
    }

    public void ChangeYAxisDirection()
    {
        // Flipping the sign toggles between 1 and -1. DisplayTexture counts only exactly -1 as on.
        Camera.main.GetComponent<FlatCamera>().yInvert *= -1;
        DisplayTexture();
    }

    public void ToggleMinimap()
    {
        Minimap.SetActive(!Minimap.activeSelf);
        DisplayTexture();
    }

    private void DisplayTexture()
    {
        if (Camera.main.GetComponent<FlatCamera>().yInvert == -1)
        {
            buttonMouseYInverse.sprite = buttonOn;
        }
        else
        {
            buttonMouseYInverse.sprite = buttonOff;
        }

        if (Minimap.activeSelf)
        {
            buttonMinimap.sprite = buttonOn;
        }
        else
        {
            buttonMinimap.sprite = buttonOff;
        }
    }

    public void FinishGame()
    {
        // Application.Quit has no effect inside the Unity editor.
        Application.Quit();
    }
}
