/*
 * Makes the local avatar that enters this trigger the attack target of the linked npc and drives
 * that attack each frame. Update compares the distance to the NPC_Navigation target with
 * attackDisctance to toggle the animator's attack bool and drops targets that have no GetDamage
 * component. It opens the DamageCollider only during the part of each attack cycle between
 * attackDelay and attackRemove, and it plays the sound while the attack state runs. Entering can
 * also start a boss fight UI, and leaving clears the target except on bosses.
 */
using UnityEngine;

public class NPC_AggressionCollider : MonoBehaviour
{
    [Header("Parameter")]
    public GameObject npc;

    public float distance;

    public float attackDisctance = 2f;

    public float attackRemove = 1f;

    public DamageCollider dmgCollider;

    public float attackDelay = 0;

    [Header("Bossfight")]
    public GameObject BossfightUI;
    public int BossID;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Without a target the damage collider is closed and the sound stopped, and nothing else
        // runs this frame.
        if (!npc.GetComponent<NPC_Navigation>().target)
        {
            if (dmgCollider)
            {
                dmgCollider.activeFlag = false;
            }

            if (GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().Stop();
            }

            return;
        }

        distance = Vector3.Distance(transform.position, npc.GetComponent<NPC_Navigation>().target.transform.position);
        // Out of range while attacking ends the attack; in range with a damageable target starts
        // it; in range with a target that has no GetDamage drops the target.
        if (distance > attackDisctance && npc.GetComponent<Animator>().GetBool("attack"))
        {
            npc.GetComponent<Animator>().SetBool("attack", false);

            if (GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().Stop();
            }
        }
        else if (distance <= attackDisctance && !npc.GetComponent<Animator>().GetBool("attack") && npc.GetComponent<NPC_Navigation>().target.GetComponent<GetDamage>())
        {
            npc.GetComponent<Animator>().SetBool("attack", true);
        }
        else if (distance <= attackDisctance && !npc.GetComponent<NPC_Navigation>().target.GetComponent<GetDamage>())
        {
            npc.GetComponent<NPC_Navigation>().target = null;
        }

        // The collider is closed on every frame and reopened below only inside the attack window,
        // so it is open only on frames that fall in that window.
        if (dmgCollider)
        {
            dmgCollider.activeFlag = false;
        }

        if (npc.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("attack"))
        {
            float normTime = npc.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
            // Subtracting the completed loops leaves the position within the current cycle; for
            // example, normalizedTime 2.35 gives 0.35, and with attackDelay 0 and attackRemove 1
            // the window covers the whole cycle.
            float exactTime = normTime - (int)npc.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
            if (exactTime >= attackDelay && exactTime <= attackRemove)
            {
                dmgCollider.activeFlag = true;
            }

            if (GetComponent<AudioSource>() && !GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            if (GetComponent<AudioSource>() && GetComponent<AudioSource>().isPlaying)
            {
                GetComponent<AudioSource>().Stop();
            }
        }
    }

    private void OnTriggerEnter(Collider entity)
    {
        if (entity.tag != "LocalAvatar") return;

        // A dead avatar clears the target instead of becoming one.
        if (entity.GetComponent<AvatarInformation>().life <= 0)
        {
            npc.GetComponent<NPC_Navigation>().target = null;
            return;
        }

        if (BossfightUI)
        {
            // The boss fight starts only if its frame is not already shown, so entering the
            // trigger again does not restart it.
            if (!BossfightUI.GetComponent<BossfightUI>().BossfightFrame.activeSelf)
            {
                BossfightUI.GetComponent<BossfightUI>().BossFightStart(npc, BossID);
            }
        }

        npc.GetComponent<NPC_Navigation>().target = entity.transform;
    }

    private void OnTriggerExit(Collider entity)
    {
        if (entity.tag != "LocalAvatar") return;

        // An npc with NPC_BossDamage keeps its target after the avatar leaves the trigger.
        if (npc.GetComponent<NPC_BossDamage>()) return;

        npc.GetComponent<NPC_Navigation>().target = null;
    }
}
