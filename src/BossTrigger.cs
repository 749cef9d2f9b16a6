/*
 * Lets a caller start the boss intro through the linked BossFightManager.
 */
using UnityEngine;

public class BossTrigger : MonoBehaviour {
    [Header("Boss Fight Manager")]
    public BossFightManager BFM;

    public void ActivateBossFight() {
        BFM.ActivateBoss();
    }
}
