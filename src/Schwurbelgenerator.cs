/*
 * When spawned, makes each collider named YggiJojo within 200 units play its fear trigger and
 * schedules Overload 32.5 seconds later. Overload shows an explosion for 7 seconds and deals
 * 1000000 damage to each collider within 200 units that has GetDamage. It triggers death on
 * YggiJojo, records that in PlayerPrefs, then destroys the generator.
 */
using UnityEngine;

public class Schwurbelgenerator : MonoBehaviour {

	[Header("Explosion Particle")]
	public GameObject Explosion;
	
    void Start()
    {
        Invoke("Overload", 32.5f);

        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 200f);
        foreach (Collider col in hitColliders)
        {
            if (col.name == "YggiJojo")
            {
                col.GetComponent<Animator>().SetTrigger("fear");
            }
        }
    }

    void Update()
    {

    }

    void Overload()
    {
        GameObject temp = Instantiate(Explosion);
        temp.transform.position = transform.position;
        Destroy(temp, 7f);

        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 200f);

        foreach (Collider col in hitColliders)
        {
            if (col.GetComponent<GetDamage>())
            {
                col.GetComponent<GetDamage>().GetHit(1000000f);
            }
            else if (col.name == "YggiJojo")
            {
                col.GetComponent<Animator>().SetTrigger("death");
                // YggiJojo reads this key at start to replay the death on later loads.
                PlayerPrefs.SetInt("Yggi", 1);
            }
        }
        Destroy(gameObject);
    }
}
