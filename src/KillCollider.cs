/*
 * Deals 1000 damage to Enemy or LocalAvatar objects entering this trigger; other tags are ignored.
 */
using UnityEngine;

public class KillCollider : MonoBehaviour
{
    void OnTriggerEnter(Collider entity)
    {
        if (entity.tag == "Enemy")
        {
            entity.GetComponent<NPC_Navigation>().GetDamage("schwurbel", 1000, null);
        } else if (entity.tag == "LocalAvatar")
        {
            entity.GetComponent<GetDamage>().GetHit(1000);
        }
    }
}
