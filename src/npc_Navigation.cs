/*
 * Moves an NPC with a NavMeshAgent: it chases target when one is set and otherwise wanders to
 * random NavMesh points around its start position, pausing for a random time at each stop. Each
 * frame it feeds the agent's relative speed to the animator, sets the avoidance priority and drops
 * a dead avatar as target. It idles when the local avatar is over 100 units away, unless bossStart
 * is set. GetDamage lowers life and makes the attacker the target; on death it disables the
 * collider and agent, pays loot and schedules ResetLife after 60 to 120 seconds, while bosses
 * forward hits to NPC_BossDamage.
 */
using UnityEngine;
using UnityEngine.AI;

public class NPC_Navigation : MonoBehaviour
{
    [Header("Navigation")]
    public Transform target;

    public float walkRadius = 5f;
    public float minWaitingTime = 2, maxWaitingTime = 4;
    /// <summary>
    /// Above zero while a NewPosition call is pending, which keeps Update from scheduling another
    /// one.
    /// </summary>
    public float waitingTime;

    public float curSpeed;
    Vector3 previousPosition;
    NavMeshAgent agent;
    Animator anim;

    [Header("BossFight")]
    public Transform bossStart;

    [Header("Parameter")]
    public NPC_Schlafschaf SchlafSchaf;
    Vector3 startPosition;

    public CapsuleCollider collider; // if dead
    GameObject LocalPlayer;

    public bool damageActive = true;

    [Header("Damage")]
    public float maxLife = 100;
    public float life = 100;

    public float scaleFactor = 1;

    [Header("Loot")]
    public int loot = 1;

    // Start is called before the first frame update
    void Start()
    {
        startPosition = transform.position;

        collider = GetComponent<CapsuleCollider>();
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // The avatar is looked up until it is found, and nothing else runs on frames without it.
        if (!LocalPlayer)
        {
            LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
            return;
        }

        HandlePriority();

        // A dead NPC loses its target and skips all movement, as does one that is playing the
        // damage animation.
        if (life == 0) target = null;

        if (anim.GetCurrentAnimatorStateInfo(0).IsName("damage") || life == 0) return;

        // Beyond 100 units from the player the agent is stopped once and the speed zeroed; an NPC
        // with bossStart set keeps going.
        if (Vector3.Distance(LocalPlayer.transform.position, transform.position) > 100f && !bossStart)
        {
            if (!agent.isStopped)
            {
                agent.Stop();
                anim.SetFloat("speed", 0);
            }

            return;
        }

        if (target)
        {
            // Ratio of actual to maximum agent speed; for example, 1.75 of 3.5 gives 0.5 for the
            // animator.
            curSpeed = agent.velocity.magnitude / agent.speed;
            anim.SetFloat("speed", curSpeed);

            // Chasing cancels the wait, and a pending NewPosition returns while a target is set.
            if (waitingTime > 0) waitingTime = 0;

            if (target.GetComponent<AvatarInformation>() && target.GetComponent<AvatarInformation>().life <= 0)
            {
                anim.SetFloat("speed", 0);
                target = null;
                agent.Stop();
                return;
            }

            if (agent.isStopped)
            {
                agent.Resume();
            }

            transform.LookAt(target);
            agent.SetDestination(target.position);
        }
        else
        {
            curSpeed = agent.velocity.magnitude / agent.speed;
            anim.SetFloat("speed", curSpeed);

            anim.SetBool("attack", false);

            // A walkRadius of 0 keeps the NPC standing instead of wandering.
            if (walkRadius == 0 && !agent.isStopped)
            {
                anim.SetFloat("speed", 0);
                agent.Stop();
                return;
            }

            // Near the destination and not already waiting, it waits between minWaitingTime and
            // maxWaitingTime seconds, 2 to 4 by default, before NewPosition picks the next point.
            if (agent.remainingDistance < agent.stoppingDistance && waitingTime <= 0)
            {
                anim.SetFloat("speed", 0);
                waitingTime = UnityEngine.Random.Range(minWaitingTime, maxWaitingTime);
                Invoke("NewPosition", waitingTime);
            }

            // On every idle frame a living NPC with a linked NPC_Schlafschaf asks it to swap back,
            // and CheckInstance there decides whether the swap goes ahead.
            if (life > 0 && SchlafSchaf) SchlafSchaf.SpawnSheepModel();
        }
    }

    private void HandlePriority()
    {
        if (!agent.enabled) return;

        // Lower avoidance values take precedence: chasing bosses get 0, other chasers 1, wanderers
        // 50 and stopped agents 99.
        if (agent.isStopped) agent.avoidancePriority = 99;
        else if (!target) agent.avoidancePriority = 50;
        else if (bossStart) agent.avoidancePriority = 0;
        else agent.avoidancePriority = 1;
    }

    private void NewPosition()
    {
        if (target) return;

        waitingTime = 0;

        // Random point within walkRadius of the start position, snapped to the nearest NavMesh
        // point within the same radius on area mask 1.
        Vector3 randomDirection = UnityEngine.Random.insideUnitSphere * walkRadius;
        randomDirection += startPosition;

        NavMeshHit hit;

        NavMesh.SamplePosition(randomDirection, out hit, walkRadius, 1);
        Vector3 finalPosition = hit.position;

        if (!agent.enabled) return;

        if (agent.isStopped)
        {
            agent.Resume();
        }

        agent.SetDestination(finalPosition);
    }

    public void GetDamage(string dmgType, float dmgValue, Transform _target)
    {
        // With damage off, a hit only plays the sound, turns the NPC to the player and freezes it
        // for 1.8 seconds before it wanders again.
        if (!damageActive)
        {
            GetComponent<AudioSource>().Play();

            transform.LookAt(LocalPlayer.transform);
            agent.SetDestination(transform.position);
            waitingTime = 1.8f;
            Invoke("NewPosition", waitingTime);
            agent.Stop();
            anim.SetFloat("speed", 0);

            return;
        }

        if (life == 0) return;

        if (bossStart)
        {
            GetComponent<NPC_BossDamage>().GetDamage(dmgType, dmgValue, _target);
            return;
        }

        // A hit stops movement, makes the attacker the target and calls NewPosition after one
        // second; that call returns while the target remains.
        if (_target) target = _target;
        agent.SetDestination(transform.position);
        anim.SetBool("attack", false);
        Invoke("NewPosition", 1f);

        life -= dmgValue;

        GetComponent<AudioSource>().Play();

        if (life > 0)
        {
            anim.SetTrigger("damage");
            return;
        }

        // Only objects tagged ReptiloidSpawn raise the saved Gator count and are destroyed ten
        // seconds after death; the others stay and respawn through ResetLife.
        if (gameObject.tag == "ReptiloidSpawn")
        {
            PlayerPrefs.SetInt("Gator", PlayerPrefs.GetInt("Gator") + 1);
            Destroy(gameObject, 10);
        }

        collider.enabled = false;


        life = 0;
        agent.enabled = false;

        float delay = UnityEngine.Random.Range(60f, 120f);
        Invoke("ResetLife", delay);
        if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Death")) anim.SetTrigger("death");

        HandleLoot();
    }

    public void HandleLoot()
    {
        if (!target) return;

        // Random.Range with ints excludes the upper bound, so temp runs from 1 to loot; screws are
        // capped at 99, so 97 plus 3 gives 99 while 96 plus 2 gives 98.
        int temp = UnityEngine.Random.Range(1, loot + 1);
        if (target.GetComponent<AvatarInformation>().screws + temp < 99)
        {
            target.GetComponent<AvatarInformation>().screws += temp;
        }
        else
        {
            target.GetComponent<AvatarInformation>().screws = 99;
        }

        // Clearing the target afterwards ends the chase.
        target = null;
    }

    private void ResetLife()
    {
        anim.ResetTrigger("damage");
        anim.SetTrigger("respawn");

        collider.enabled = true;
        agent.enabled = true;

        life = maxLife;
        // Respawn restores full life and the scale given by scaleFactor, but the position stays
        // where the NPC died.
        transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
    }
}
