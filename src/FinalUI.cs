/*
 * Runs the ending sequence. Start fetches high-score text over HTTP and shows it as received. Once
 * event1 is destroyed and every listed PlayerPrefs condition holds, Update counts 60 seconds and
 * then calls PlayFinal every frame. PlayFinal hides the standard canvas, fades a black image in,
 * swaps it for the moving text and final clip, and after 45 more seconds shows the high-score
 * panel and play time. SaveData clears PlayerPrefs, starts uploading the name and gameTimer, and
 * loads scene 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinalUI : MonoBehaviour
{
    [Header("Canvases")]
    public GameObject StandardCanvas;

    [Header("UI Elements")]
    public Image FadeOut;
    public GameObject HighScore;
    public Text HighScoreText;
    public Text TextName;
    public Text TextTimer;

    [Header("Moving Text")]
    public GameObject MovingText;

    [Header("CheckElements")]
    public GlobusSprengung event1;

    [Header("Sounds")]
    public AudioClip FinalCLip;
    public AudioSource SoundEmitter;

    private float startTimer;
    private float highScoreTimer;
    private float gameTimer;

    private IEnumerator Start()
    {
        WWW data = new WWW("https://www.game-server.example/pages/_highscroreRaw.php");

        // Yielding the WWW pauses the coroutine until the request finishes.
        yield return data;

        string dataString = data.text;

        HighScoreText.text = dataString;
    }

    private void Update()
    {
        // "Gator" needs a count of at least 10; every other key must equal exactly 1.
        if (event1.isDestroyed == 1
            && PlayerPrefs.GetInt("OnkelHarald") == 1
            && PlayerPrefs.GetInt("Haunebu") == 1
            && PlayerPrefs.GetInt("Yggi") == 1
            && PlayerPrefs.GetInt("VanDestroyed") == 1
            && PlayerPrefs.GetInt("Luna") == 1
            && PlayerPrefs.GetInt("Gator") >= 10
            && PlayerPrefs.GetInt("Hafen") == 1
            && PlayerPrefs.GetInt("Winfin") == 1
            && PlayerPrefs.GetInt("Eiswall") == 1
            && PlayerPrefs.GetInt("KingFlo") == 1)
        {
            startTimer += Time.deltaTime;

            // startTimer keeps growing, so after the first 60 seconds PlayFinal runs on every
            // later frame.
            if (startTimer < 60) return;
            PlayFinal();
        }
    }

    private void PlayFinal()
    {
        if(StandardCanvas.activeSelf) StandardCanvas.SetActive(false);

        if (!FadeOut.gameObject.activeSelf)
        {
            // The image is reactivated only while fully transparent, so the fade starts from 0.
            if (FadeOut.color.a == 0) FadeOut.gameObject.SetActive(true);
        }

        if (FadeOut.color.a < 1)
        {
            // Alpha grows by 1 per second, and returning here holds back the later steps until the
            // image is opaque.
            FadeOut.color = new Color(0, 0, 0, FadeOut.color.a + (Time.deltaTime));
            return;
        }

        // This happens once; after MovingText is active the branch is skipped, so the clip is not
        // restarted.
        if (!MovingText.activeSelf)
        {
            FadeOut.gameObject.SetActive(false);
            MovingText.SetActive(true);
            SoundEmitter.clip = FinalCLip;
            SoundEmitter.Play();
        }

        if (MovingText && highScoreTimer < 45)
        {
            highScoreTimer += Time.deltaTime;
        }
        else if (highScoreTimer >= 45)
        {
            // This runs on every frame after 45 seconds, so the play time is reread and redrawn
            // each frame.
            HighScore.SetActive(true);
            SoundEmitter.Stop();
            DisplayGameTimer();
        }
    }

    private void DisplayGameTimer()
    {
        // The timer is truncated to whole seconds. For example, 3725.8 becomes 3725, which splits
        // into 1 hour, 2 minutes and 5 seconds and displays as 01:02:05.
        gameTimer = GameObject.Find("GameManager").GetComponent<GameManager>().GameTimer;
        int seconds = (int)gameTimer;

        int hours = seconds / 3600;
        int min = (seconds - (hours * 3600)) / 60;
        int sec = seconds - (hours * 3600) - (min * 60);

        string hoursText = hours.ToString();
        // Each part is padded to two digits; hours of 100 or more print all their digits.
        if (hours < 10) hoursText = "0" + hoursText;

        string minText = min.ToString();
        if (min < 10) minText = "0" + minText;

        string secText = sec.ToString();
        if (sec < 10) secText = "0" + secText;

        TextTimer.text = "Deine Spielzeit: " + hoursText + ":" + minText + ":" + secText;
    }

    public void SaveData()
    {
        // This clears every saved key, including the flags Update checks.
        PlayerPrefs.DeleteAll();

        // LoadLevel is called right after the coroutine starts, without waiting for the request to
        // complete.
        StartCoroutine(WaitForSave());
        
        Application.LoadLevel(2);
    }

    private IEnumerator WaitForSave()
    {
        // The name is URL-escaped and the time uses the invariant culture, so the decimal
        // separator is always a dot.
        WWW data = new WWW("https://www.game-server.example/pages/_highscroreSave.php?name=" + WWW.EscapeURL(TextName.text) + "&time=" + gameTimer.ToString(System.Globalization.CultureInfo.InvariantCulture));

        yield return data;
    }
}
