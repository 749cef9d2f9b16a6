/*
 * Handles hits on a boss, which NPC_Navigation forwards here when bossStart is set. A hit of a
 * listed damage type lowers life and plays the Damage clip, and any other type heals three times
 * the value up to maxLife and plays Laughing. At zero life the defeat is saved under KilledString,
 * Gate is destroyed, the agent stops and loot is paid out. Start checks the saved defeat, sets
 * life to 0 and removes Gate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NPC_BossDamage : MonoBehaviour
{
    public GameObject Gate;

    [Header("Audio Clips")]
    public AudioClip Damage;
    public AudioClip Laughing;
    public AudioClip Victory;

    Animator anim;
    NavMeshAgent agent;

    [Header("Possible Damage Types")]
    public List<string> PossibleDmgTypes = new List<string>() { };

    [Header("KilledString")]
    public string KilledString = string.Empty;

    // Start is called before the first frame update
    void Start()
    {
        // GetInt returns 0 for a missing key; a saved defeat returns early, so anim and agent are
        // left unassigned.
        if (PlayerPrefs.GetInt(KilledString) == 1)
        {
            GetComponent<NPC_Navigation>().life = 0;
            Destroy(Gate);
            return;
        }

        anim = GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
    }

    public void GetDamage(string _dmgType, float _dmgValue, Transform _target)
    {
        float life = GetComponent<NPC_Navigation>().life;
        float maxLife = GetComponent<NPC_Navigation>().maxLife;

        if (PossibleDmgTypes.Contains(_dmgType))
        {
            anim.SetTrigger("damage");
            GetComponent<AudioSource>().clip = Damage;

            life -= _dmgValue;

            if (life < 0) life = 0;
        }
        else
        {
            anim.SetTrigger("laughing");
            GetComponent<AudioSource>().clip = Laughing;

            // For example, life 40 and maxLife 100 with a wrong-type hit of 25 gives 115, which is
            // clamped to 100.
            life += 3 * _dmgValue;

            if (life > maxLife) life = maxLife;
        }

        GetComponent<NPC_Navigation>().life = life;

        GetComponent<AudioSource>().Play();

        // Life at zero falls through to the defeat steps; NPC_Navigation returns before forwarding
        // once life is 0, so these steps run once per defeat.
        if (life > 0) return;

        PlayerPrefs.SetInt(KilledString, 1);
        Destroy(Gate);
        agent.enabled = false;

        if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Death")) anim.SetTrigger("death");

        GetComponent<NPC_Navigation>().HandleLoot();
    }
}
