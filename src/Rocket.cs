/*
 * On a hit, clears the animator's start flag and sets it again after a random 60 to 180 seconds.
 */
using UnityEngine;

public class Rocket : MonoBehaviour {

	[Header("Animator")]
    public Animator anim;

	public void GetHit()
    {
        anim.SetBool("start", false);
        Invoke("Respawn", Random.Range(60f, 180f));
    }

    void Respawn()
    {
        anim.SetBool("start", true);
    }

}
