/*
 * Works as a speed camera. When the collider named BusCollider enters at a speed of at least
 * limit, it adds 426 to GM.GameTimer and flashes for 0.1 seconds. It then renders RadarCamera into
 * a new 1280 by 720 texture and hands it with a file name to BusControl.SavePicture. The camera is
 * active only for that render, and both texture references are reset afterwards.
 */
using UnityEngine;

public class Radar : MonoBehaviour {

	[Header("Parameter")]
    public GameObject Flash;
    public Camera RadarCamera;
    public GameManager GM;

    public float limit = 66f;

	// Use this for initialization
	void Start () {
		
	}

    /// <summary>
    /// The name holds the size and the local time to the second, so two pictures in the same second
    /// get the same path.
    /// </summary>
    public static string ScreenShotName(int width, int height)
    {
        return string.Format(
            "{0}/screen_{1}x{2}_{3}.png",
            Application.dataPath,
            width,
            height,
            System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss")
        );
    }
	
    void OnTriggerEnter(Collider entity)
    {
        if (entity.name != "BusCollider") { return; }
        // BusControl sits on the collider's parent; a speed below limit takes no picture.
        if (entity.transform.parent.GetComponent<BusControl>().speed < limit) { return; }

        TakePicture(entity.transform.parent.GetComponent<BusControl>());
    }

    void TakePicture(BusControl _busControl)
    {
        string filename = ScreenShotName(1280, 720);

        GM.GameTimer += 426f;

        Flash.SetActive(true);
        Invoke("SwitchOffLight", 0.1f);

        RadarCamera.gameObject.SetActive(true);

        RenderTexture renderTexture = new RenderTexture(1280, 720, 24);
        RadarCamera.targetTexture = renderTexture;
        RadarCamera.Render();

        // RenderTexture.active points at the new texture for the SavePicture call and is cleared
        // right after.
        RenderTexture.active = renderTexture;

        _busControl.SavePicture(filename, renderTexture);

        RadarCamera.targetTexture = null;
        RenderTexture.active = null;

        RadarCamera.gameObject.SetActive(false);
    }

    void SwitchOffLight()
    {
        Flash.SetActive(false);
    }
    
}
