using UnityEngine;

public class NPC_FloPlus : MonoBehaviour
{
    [Header("Animated Objects")]
    public GameObject Body;

    [Header("Particles")]
    public ParticleSystem WaterSplash;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Fires the body's attack trigger and the water splash together.
    /// </summary>
    void SplashAttack()
    {
        Body.GetComponent<Animator>().SetTrigger("zentrigualAttacke");
        WaterSplash.Play();
    }
}
