/*
 * Spins about its local Y axis at rotationSpeed degrees per second. A hit shrinks it to zero
 * scale, and it returns at scale 0.1 after 60 to 180 seconds.
 */
using UnityEngine;

public class Satellit : MonoBehaviour {

	[Header("Parameter")]
	public float rotationSpeed = 10f;
	
	void Start () {
		
	}
	
	void Update () {
		transform.localEulerAngles += new Vector3 (0, Time.deltaTime * rotationSpeed, 0);
	}

    public void GetHit()
    {
        transform.localScale = Vector3.zero;
        Invoke("Respawn", Random.Range(60f, 180f));
    }

    void Respawn()
    {
        transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
    }

}
