/*
 * Switches between a standard mode and an experiment mode. Clicking the object swaps to the
 * experiment camera and canvas, and Escape or Off swaps back. While the experiment runs the globe
 * view is kept on. Otherwise the local avatar's life picks the view: the globe at 50 or less, the
 * flat view above.
 */
using UnityEngine;

public class ExperimentGeneral : MonoBehaviour {

    [Header("Parameter")]
	public bool ExperimentActive;
    
    [Header("Objects")]
    public GameObject FlatView;
    public GameObject GlobeView;

    [Header("Canvases")]
    public GameObject CanvasStandard;
    public GameObject CanvasExperiment;

    [Header("Cameras")]
    public GameObject MainCam;
    public GameObject ExpCam;
    
    private GameObject LocalPlayer;

	void Update()
    {
        if (!LocalPlayer)
        {
            LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
            return;
        }

        if (ExperimentActive)
        {
            // Off runs before the view check, so the life-based branch below already applies in
            // the same frame.
            if (Input.GetKeyDown(KeyCode.Escape)) { Off(); }
        }

        float life = LocalPlayer.GetComponent<AvatarInformation>().life;

        if (ExperimentActive)
        {
            GlobeView.SetActive(true);
            FlatView.SetActive(false);
        }
        else
        {
            // Testing activeSelf limits SetActive to frames where the view actually has to change;
            // a life of exactly 50 selects the globe.
            if (life <= 50f && !GlobeView.activeSelf) {
                GlobeView.SetActive(true);
                FlatView.SetActive(false);
            } else if (life > 50f && !FlatView.activeSelf) {
                GlobeView.SetActive(false);
                FlatView.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Turning ExperimentActive on here makes Update keep the globe view and listen for Escape.
    /// </summary>
    void OnMouseDown()
    {
        ExperimentActive = true;

        MainCam.SetActive(false);
        ExpCam.SetActive(true);

        CanvasStandard.SetActive(false);
        CanvasExperiment.SetActive(true);
    }

    public void Off()
    {
        ExperimentActive = false;

        MainCam.SetActive(true);
        ExpCam.SetActive(false);

        CanvasStandard.SetActive(true);
        CanvasExperiment.SetActive(false);
    }

}
