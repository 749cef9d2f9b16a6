/*
 * Moves a character through a daily routine on the NavMesh. When the TOD_Sky hour falls in a short
 * window after PeeingTime, TimeTrigger stops the talking and sends the agent to PeeingPosition.
 * PeeingTrigger, when set, starts the Peeing animation and effect, and 25 seconds later sends the
 * agent back to IdlePosition with TalkingTrigger on again. Each frame the Speed parameter receives
 * the agent's velocity as a fraction of its speed.
 */
using UnityEngine;

public class ToniMahagoni : MonoBehaviour {

	[Header("Triggers")]
    public bool TimeTrigger = false;
    public bool PeeingTrigger = false;
    public TOD_Sky SkyDome;

    [Header("Targets")]
    public Transform IdlePosition;
    public Transform PeeingPosition;

    [Header("Particles")]
    public GameObject Peeing;
    public GameObject TalkingTrigger;

    [Header("Parameter")]
    public float PeeingTime = 12.5f;

    private UnityEngine.AI.NavMeshAgent agent;
    private Animator anim;
    
	void Start ()
    {
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        anim = GetComponent<Animator>();
	}
	
	void Update ()
    {
        // Sky Dome is looked up by name until found, and nothing else runs before that.
        if (!SkyDome)
        {
            GameObject skydome = GameObject.Find("Sky Dome");
            if (!skydome) { return; }
            SkyDome = skydome.GetComponent<TOD_Sky>();
        }

        if (TimeTrigger)
        {
            // Each trigger is cleared when handled, so its actions run once per set.
            TimeTrigger = false;
            TalkingTrigger.SetActive(false);
            anim.SetBool("Talking", false);

            agent.SetDestination(PeeingPosition.position);
        }
        
        if (PeeingTrigger)
        {
            PeeingTrigger = false;
            anim.SetTrigger("Peeing");
            Peeing.SetActive(true);

            Invoke("ReturnToStart", 25f);
        }
        
        // The window is 0.01 hour wide; PeeingTime 12.5 matches hours between 12.5 and 12.51, and
        // each frame inside it sets the destination again.
        if (SkyDome.Cycle.Hour > PeeingTime && SkyDome.Cycle.Hour < (PeeingTime + 0.01f))
        {
            TimeTrigger = true;
        }

        // An agent moving at 1.75 with speed 3.5 gives 0.5.
        float velocity = agent.velocity.magnitude / agent.speed; 
        anim.SetFloat("Speed", velocity);
    }

    void ReturnToStart()
    {
        agent.SetDestination(IdlePosition.position);
        Peeing.SetActive(false);

        TalkingTrigger.SetActive(true);
    }

}
