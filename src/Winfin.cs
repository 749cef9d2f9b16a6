/*
 * Removes this creature at start when the saved "Winfin" flag is 1. FleeFromPlayer turns it away
 * from the local player and sends it 7 to 14 units onward on the default navmesh area. Half a
 * second later it is armed, and on the first frame it stands still it attacks and shows the milk
 * particle for 2.5 s.
 */
using UnityEngine;
using UnityEngine.AI;

public class Winfin : MonoBehaviour
{
    private Transform localPlayer;
    NavMeshAgent agent;
    private float nextTurnTime = 0;
    Transform startTransform;
    Animator anim;
    private bool doAction = false;

    [Header("Milk Particle")]
    public GameObject MilkParticle;

    private void Start()
    {
        if(PlayerPrefs.GetInt("Winfin") == 1)
        {
            Destroy(gameObject);
            return;
        }

        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
    }

    private void Update()
    {
        if (!localPlayer)
        {
            if (GameObject.FindGameObjectWithTag("LocalAvatar"))
            {
                localPlayer = GameObject.FindGameObjectWithTag("LocalAvatar").transform;
            }

            // Nothing else runs until the local avatar has been found, and FleeFromPlayer uses
            // that reference directly.
            return;
        }

        float animSpeed = agent.velocity.magnitude / agent.speed;
        anim.SetFloat("speed", animSpeed);

        // Audio pitch rises from 1 at rest to 3 at full speed.
        GetComponent<AudioSource>().pitch = 1 + 2 * animSpeed;

        if(animSpeed == 0 && doAction)
        {
            Attack();
        }
    }

    public void FleeFromPlayer()
    {
        startTransform = transform;

        transform.rotation = Quaternion.LookRotation(transform.position - localPlayer.position);

        Vector3 newDestination = transform.position + transform.forward * Random.Range(7f, 14f);

        NavMeshHit hit;
        NavMesh.SamplePosition(newDestination, out hit, 5f, 1 << NavMesh.GetNavMeshLayerFromName("Default"));
        agent.SetDestination(hit.position);

        Invoke("SetTrigger", 0.5f);
    }

    void SetTrigger()
    {
        doAction = true;
    }

    void Attack()
    {
        doAction = false;

        anim.SetTrigger("attack");

        MilkParticle.SetActive(true);
        Invoke("ResetParticle", 2.5f);
    }

    void ResetParticle()
    {
        MilkParticle.SetActive(false);
    }
}
