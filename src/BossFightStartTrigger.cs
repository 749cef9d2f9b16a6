/*
 * Closes the boss gate through the linked BossFightManager when the local avatar enters.
 */
using UnityEngine;

public class BossFightStartTrigger : MonoBehaviour {
    [Header("BossFightManager")]
    public BossFightManager BFM;

    void OnTriggerEnter(Collider entity) {
        if (entity.tag == "LocalAvatar") BFM.StartBossFight();
    } // end func
} // end class
