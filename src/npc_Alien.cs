/*
 * Runs a laser attack for an npc against the local avatar held in LocalPlayer, which the trigger
 * events set and clear. Each frame Update makes that player the NPC_Navigation target only when it
 * lines up with the npc's forward axis. The attack animation and LaserGroup run only while the
 * animator speed is zero. Death, no target, no player, leaving the axis or moving all switch the
 * laser off.
 */
using UnityEngine;

public class NPC_Alien : MonoBehaviour
{
    [Header("Objects")]
    public GameObject npc;
    public GameObject LaserGroup;

    public GameObject LocalPlayer;

    public float x;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // A dead npc stops the attack and forgets the player, so it cannot lock on again until the
        // avatar enters the trigger anew.
        if (npc.GetComponent<NPC_Navigation>().life <= 0)
        {
            npc.GetComponent<Animator>().SetBool("alien_attack", false);
            LaserGroup.SetActive(false);
            LocalPlayer = null;
            return;
        }

        if (!npc.GetComponent<NPC_Navigation>().target || !LocalPlayer)
        {
            npc.GetComponent<Animator>().SetBool("alien_attack", false);
            LaserGroup.SetActive(false);
        }

        if (LocalPlayer)
        {
            // Local x is the sideways offset of the player in the npc's own space; it is also
            // copied to the public x field.
            Vector3 relativePos = npc.transform.InverseTransformPoint(LocalPlayer.transform.position);

            x = relativePos.x;

            // Locks on only within 0.1 units of the forward axis. Otherwise the current target is
            // kept, the laser and attack stop and nothing more happens this frame.
            if (relativePos.x > -0.1 && relativePos.x < 0.1)
            {
                npc.GetComponent<NPC_Navigation>().target = LocalPlayer.transform;
            }
            else
            {
                npc.GetComponent<Animator>().SetBool("alien_attack", false);
                LaserGroup.SetActive(false);
                return;
            }
        }
        else
        {
            // Losing the player also drops the navigation target.
            npc.GetComponent<NPC_Navigation>().target = null;
            return;
        }

        // While the npc moves, an active laser is switched off first, and the attack bool is
        // cleared on a later frame.
        if (npc.GetComponent<Animator>().GetFloat("speed") != 0 && LaserGroup.activeSelf)
        {
            LaserGroup.SetActive(false);
            return;
        }

        if (npc.GetComponent<Animator>().GetFloat("speed") != 0)
        {
            npc.GetComponent<Animator>().SetBool("alien_attack", false);
            return;
        }
        else
        {
            // The attack bool is set only when the attack state is not already playing, while the
            // laser is shown on every frame that the npc stands still and lines up.
            if (!npc.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Alien_Attack"))
            {
                npc.GetComponent<Animator>().SetBool("alien_attack", true);
            }

            LaserGroup.SetActive(true);
        }
    }

    private void OnTriggerEnter(Collider entity)
    {
        if (entity.tag == "LocalAvatar")
        {
            LocalPlayer = entity.gameObject;
        }
    }

    private void OnTriggerExit(Collider entity)
    {
        if (entity.tag == "LocalAvatar")
        {
            LocalPlayer = null;
        }
    }
}
