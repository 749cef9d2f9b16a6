using UnityEngine;

public class NPC_Astronaut : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void FixedUpdate()
    {
        // Roughly a 1% chance per physics step, so the jump rate follows the fixed timestep.
        if (Random.Range(0f, 100f) > 1f) return;
        GetComponent<Animator>().SetTrigger("jump");
    }
}
