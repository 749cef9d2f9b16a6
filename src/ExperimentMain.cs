/*
 * Keeps the globe view active while the local avatar's life is at most 50 and the flat view
 * otherwise. It searches each frame for the object tagged LocalAvatar until one is found.
 */
using UnityEngine;

public class ExperimentMain : MonoBehaviour {

    [Header("Objects")]
    public GameObject FlatView;
    public GameObject GlobeView;

    private GameObject LocalPlayer;

    void Start()
    {
        
    }
	
	void Update()
    {
        if (!LocalPlayer)
        {
            LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
            return;
        }

        float life = LocalPlayer.GetComponent<AvatarInformation>().life;

        // SetActive is only called when the wanted view is inactive.
        if (life <= 50f && !GlobeView.activeSelf)
        {
            GlobeView.SetActive(true);
            FlatView.SetActive(false);
        }
        else if (life > 50f && !FlatView.activeSelf)
        {
            GlobeView.SetActive(false);
            FlatView.SetActive(true);
        }
    }

}
