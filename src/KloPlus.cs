/*
 * When the local avatar enters the trigger, this starts the trigger animation and sound. Two
 * seconds later it deals 1000 damage to whatever is then tagged LocalAvatar, and after eight
 * seconds it clears the animation flag.
 */
using UnityEngine;

public class KloPlus : MonoBehaviour {

	void Start()
    {
        
    }

    void Update()
    { 
        
    }

    void OnTriggerEnter(Collider entity)
    {
        if (entity.tag != "LocalAvatar") { return; }

        GetComponent<Animator>().SetBool("trigger", true);
        GetComponent<AudioSource>().Play();
        Invoke("KillEntity", 2f);
        Invoke("Reset", 8f);
    }

    void KillEntity() {
        GameObject.FindGameObjectWithTag("LocalAvatar").GetComponent<GetDamage>().GetHit(1000f);
    }

    void Reset() {
        GetComponent<Animator>().SetBool("trigger", false);
    }

}
