/*
 * While an object carrying SubmarineAnchorData is inside this trigger, the submarine controller
 * gets its anchor pose, exit point and gangway. The anchor pose and exit point are taken back on
 * exit.
 */
using UnityEngine;

public class SubmarineHarbourCollider : MonoBehaviour
{
    [Header("Gangway")]
    public SubmarineControl Controller;
    public bool isStartingGangway;
    public GameObject Gangway;
    public Transform ExitTransorm;
    public bool inPosition;

    // Start is called before the first frame update
    void Start()
    {
        // Only the starting gangway stays visible at launch.
        if (!isStartingGangway) Gangway.SetActive(false);
    }

    void OnTriggerEnter(Collider entity)
    {
        if (!entity.GetComponent<SubmarineAnchorData>()) return;

        inPosition = true;
        // The collider's own name picks the anchor entry: index 0 for left and 1 for right. Other
        // names leave the anchor unchanged but still pass the exit point and gangway.
        if (name == "LeftHarbourCollider")
        {
            Controller.AnchorPos = entity.GetComponent<SubmarineAnchorData>().AnchorPos[0];
            Controller.AnchorEuler = entity.GetComponent<SubmarineAnchorData>().AnchorEuler[0];
        } else if (name == "RightHarbourCollider")
        {
            Controller.AnchorPos = entity.GetComponent<SubmarineAnchorData>().AnchorPos[1];
            Controller.AnchorEuler = entity.GetComponent<SubmarineAnchorData>().AnchorEuler[1];
        }
        Controller.ExitTransform = ExitTransorm;
        Controller.Gangway = Gangway;
    }

    void OnTriggerExit(Collider entity)
    {
        if (!entity.GetComponent<SubmarineAnchorData>()) return;

        inPosition = false;
        // A zero AnchorPos hides the anchor button; Gangway stays assigned.
        Controller.AnchorPos = Vector3.zero;
        Controller.AnchorEuler = Vector3.zero;
        Controller.ExitTransform = null;
    }
}
