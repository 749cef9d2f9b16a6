/*
 * Starts the linked Chemtrail's text whenever any collider enters this trigger.
 */
using UnityEngine;

public class ChemtrailTrigger : MonoBehaviour
{
    [Header("Chemtrial Text")]
    public GameObject chemtrail;

    private void OnTriggerEnter(Collider entity)
    {
        chemtrail.GetComponent<Chemtrail>().startTrigger = true;
    }
}   
