/*
 * Handles the start menu choice between a new game and a saved one. Start reads the saved model ID
 * and play time from PlayerPrefs and shows a continue button labelled with a name and the time as
 * hh:mm:ss. NewGame wipes every PlayerPrefs key and opens character selection at model 0. OldGame
 * hands the saved model ID to StaticVar and loads scene 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSelection : MonoBehaviour
{
    [Header("Manager")]
    public GameObject CharacterSelectionManager;

    [Header("UI Elements")]
    public GameObject CharacterSelection;
    public GameObject OldGameButton;
    public Text OldGameButtonText;

    int modelID;
    float gameTimer;

    /// <summary>
    /// Indexed by the saved model ID, so that ID must be from 0 to 3.
    /// </summary>
    readonly string[] names = new string[]
    {
        "Vae lium",
        "Astroheini",
        "Naddl",
        "Strohann"
    };

    // Start is called before the first frame update
    void Start()
    {
        // GetFloat returns 0 for a missing key, so with no save the continue button stays hidden;
        // a saved x of exactly 0 hides it as well.
        if (PlayerPrefs.GetFloat("x") == 0) return;
        modelID = PlayerPrefs.GetInt("ModelID");
        gameTimer = PlayerPrefs.GetFloat("GameTimer");

        // Splits whole seconds into hours, minutes and seconds; for example, 3725.9 truncates to
        // 3725, which gives 1 hour, 2 minutes and 5 seconds and the label 01:02:05.
        int tInSeconds = (int)gameTimer;
        int hours = tInSeconds / 3600;
        int minutes = (tInSeconds - (hours * 3600)) / 60;
        int seconds = (tInSeconds - (hours * 3600) - (minutes * 60));
        string hh = hours.ToString();
        if (hours < 10) hh = "0" + hh;
        string mm = minutes.ToString();
        if (minutes < 10) mm = "0" + mm;
        string ss = seconds.ToString();
        if (seconds < 10) ss = "0" + ss;

        OldGameButtonText.text = "Spiel: " + names[modelID] + " - " + hh + ":" + mm + ":" + ss;
        OldGameButton.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void NewGame()
    {
        // Clearing every key makes the x check in Start fail on the next load, so the old save can
        // no longer be continued.
        PlayerPrefs.DeleteAll();

        CharacterSelection.SetActive(true);
        CharacterSelectionManager.GetComponent<CharacterSelectionManager>().SpawnModel(0);

        gameObject.SetActive(false);
    }

    public void OldGame()
    {
        StaticVar.modelID = modelID;

        Application.LoadLevel(3);
    }

}
