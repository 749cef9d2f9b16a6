/*
 * On a hit, hides the object by scaling it to zero and turning off its BoxCollider, so raycasts
 * pass through. It restores unit scale and the collider after 60 to 180 seconds.
 */
using UnityEngine;

public class Plane : MonoBehaviour {

	public void GetHit()
    {
        transform.localScale = Vector3.zero;
        GetComponent<BoxCollider>().enabled = false;
        Invoke("Respawn", Random.Range(60f, 180f));
    }

    void Respawn()
    {
        transform.localScale = Vector3.one;
        GetComponent<BoxCollider>().enabled = true;
    }
}
