/*
 * Makes the cat wander. Whenever it is within stopping distance of its destination, it picks a
 * random point within 5 units of its spawn position, snapped to the navmesh. Its animation speed
 * follows its velocity.
 */
using UnityEngine;
using UnityEngine.AI;

public class Cat : MonoBehaviour
{
    NavMeshAgent agent;
    Animator anim;

    Vector3 startPosition;

    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();

        startPosition = transform.position;
    }

    private void Update()
    {
        if(agent.remainingDistance < agent.stoppingDistance)
        {
            Vector3 newPosition = Random.insideUnitSphere * 5;
            newPosition += startPosition;

            NavMeshHit hit;
            NavMesh.SamplePosition(newPosition, out hit, 5f, 1);
            Vector3 finalPosition = hit.position;

            agent.SetDestination(finalPosition);
        }

        // This is the ratio of current speed to top speed: 0 when idle and about 1 at full pace.
        float animSpeed = agent.velocity.magnitude / agent.speed;
        anim.SetFloat("speed", animSpeed);
    }
}
