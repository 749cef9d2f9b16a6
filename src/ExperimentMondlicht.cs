/*
 * Shows TempGlobe when the local avatar's life is at most 50 and TempFlat otherwise, setting both
 * objects every frame once the avatar is found.
 */
using UnityEngine;

public class ExperimentMondlicht : MonoBehaviour {

    [Header("Objects")]
    public GameObject TempFlat;
    public GameObject TempGlobe;

    private GameObject LocalPlayer;

    void Update()
    {
        if (!LocalPlayer)
        {
            LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
            return;
        }

        float life = LocalPlayer.GetComponent<AvatarInformation>().life;

        if (life <= 50f)
        {
            TempFlat.SetActive(false);
            TempGlobe.SetActive(true);
        } else {
            TempFlat.SetActive(true);
            TempGlobe.SetActive(false);
        }

    }
}
