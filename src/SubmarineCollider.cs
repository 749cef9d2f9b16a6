/*
 * Forwards contact on one side of the submarine to its controller: entering starts a crash for
 * ColliderType, and leaving clears that side's flag.
 */
using UnityEngine;

public class SubmarineCollider : MonoBehaviour
{
    [Header("Parameter")]
    public SubmarineControl Submarine;
    public int ColliderType = -1;

    /// <summary>
    /// ColliderType:
    /// 
    /// 0: Bottom
    /// 
    /// 1: Front
    /// 
    /// 2: Back
    /// 
    /// 3: Top
    /// </summary>
    void OnTriggerEnter(Collider entity)
    {
        // Skips objects named Submarine, other triggers and the local avatar.
        if (entity.name == "Submarine" || entity.isTrigger || entity.tag == "LocalAvatar") return;

        Submarine.CollisionDetection(ColliderType);
    }

    void OnTriggerExit(Collider entity)
    {
        if (entity.name == "Submarine" || entity.isTrigger || entity.tag == "LocalAvatar") return;

        Submarine.DecollisionDetection(ColliderType);
    }
}
