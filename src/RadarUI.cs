/*
 * Shows a speed-trap screen. ShowRadar copies a 1280x720 RenderTexture into a new texture, shows
 * it with the measured speed, and swaps the standard canvas for the radar panel. Finish captures
 * the screen at the end of the frame, encodes it as PNG, and posts it as a form with the speed and
 * the entered name. After the request completes, the name is cleared and the standard canvas
 * returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class RadarUI : MonoBehaviour
{
    [Header("UI Elements")]
    public GameObject CanvasStandard;
    public GameObject MainPanel;
    public RawImage RadarPhoto;
    public Text SpeedText;
    public Text NameText;
    public GameObject CheckButton;

    public byte[] bytes;

    private string pictureName;
    private string speed = "0";

    void Start()
    {
    }

    void Update()
    {
    }

    public void ShowRadar(float _speed, string _pictureName, RenderTexture _picture)
    {
        pictureName = _pictureName;

        // ReadPixels reads from the active render texture, so the picture must be made active
        // first.
        RenderTexture.active = _picture;

        Texture2D mPhoto = new Texture2D(1280, 720, TextureFormat.RGB24, false);
        mPhoto.ReadPixels(new Rect(0f, 0f, 1280f, 720f), 0, 0);
        mPhoto.Apply();

        RadarPhoto.texture = mPhoto;

        // The displayed speed is truncated, so 87.9 shows as 87. The stored value keeps its
        // decimals with a dot separator.
        SpeedText.text = "v_mess: " + ((int)_speed).ToString() + " km/h";

        speed = _speed.ToString(System.Globalization.CultureInfo.InvariantCulture);

        CanvasStandard.SetActive(false);
        MainPanel.SetActive(true);
        CheckButton.SetActive(true);
    }

    public void Finish()
    {
        StartCoroutine(RecordFrame());
        // Hiding the button means it cannot be pressed again while the capture and upload run.
        CheckButton.SetActive(false);
    }

    private IEnumerator RecordFrame()
    {
        // Waiting for the end of the frame lets the capture contain the fully rendered frame.
        yield return new WaitForEndOfFrame();

        Texture2D _texture = ScreenCapture.CaptureScreenshotAsTexture();
        _texture.ReadPixels(new Rect(0, 0, _texture.width, _texture.height), 0, 0);
        // encode texture into PNG
        bytes = _texture.EncodeToPNG();

        // The upload reads from the bytes field, so the texture can be destroyed straight after.
        StartCoroutine(Picture());

        Destroy(_texture);
    }


    private IEnumerator Picture()
    {
        WWWForm _form = new WWWForm();

        // The value is milliseconds since the Unix epoch, computed from local time and rounded,
        // and it makes the file name unique per submission.
        double _dateReturn = Math.Round((DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds, 0);

        _form.AddBinaryData("file", bytes, "pic_" + _dateReturn.ToString() + ".png", "image/png");
        _form.AddField("speed", speed);
        _form.AddField("name", NameText.text);

        using (UnityWebRequest _www = UnityWebRequest.Post("https://www.game-server.example/pages/_screenshot.php", _form))
        {
            // Chunked transfer is turned off, so the form body is sent as a single block.
            _www.chunkedTransfer = false;

            yield return _www.SendWebRequest();
        }

        // This runs once the request ends, whatever the outcome, because the result is not
        // checked.
        NameText.text = string.Empty;

        CanvasStandard.SetActive(true);
        MainPanel.SetActive(false);
    }
}
