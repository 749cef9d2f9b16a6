/*
 * For the first 60 s after Start, the local avatar entering this trigger moves the submarine to a
 * fixed spot. It also hands the submarine the NWOGangway and NWOExitPos.
 */
using UnityEngine;

public class SubmarineStartTrigger : MonoBehaviour
{
    [Header("Submarine")]
    public GameObject Submarine;
    public GameObject NWOGangway;
    public Transform NWOExitPos;

    [Header("Parameter")]
    public bool ActivationFlag = true;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("ActivationFlagReset", 60);
    }

    void OnTriggerEnter(Collider entity)
    {
        if (entity.tag != "LocalAvatar" || !ActivationFlag) return;

        // The old gangway is hidden before its reference is replaced, so only the new one ends up
        // visible.
        Submarine.GetComponent<SubmarineControl>().Gangway.SetActive(false);
        Submarine.transform.position = new Vector3(-226, 69, 959);
        Submarine.GetComponent<SubmarineControl>().Gangway = NWOGangway;
        Submarine.GetComponent<SubmarineControl>().ExitTransform = NWOExitPos;
        Submarine.GetComponent<SubmarineControl>().Gangway.SetActive(true);
    }

    void ActivationFlagReset()
    {
        ActivationFlag = false;
    }
}
