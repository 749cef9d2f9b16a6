/*
 * Launches a grenade from 2 units above the given transform, facing that transform's rotation
 * pitched by ThrowAngle. When it touches terrain, it explodes with a particle effect, deals random
 * damage to the local avatar within 6 units, and destroys itself.
 */
using UnityEngine;

public class ReichsapfelGranate : MonoBehaviour
{
    [Header("Particle")]
    public GameObject ExplosionParticle;

    [Header("Parameter")]
    public float ForceFactor = 1f;
    public float ThrowAngle = 20f;

    private void Start()
    {

    }

    private void Update()
    {
        
    }

    public void Throw(Transform _parent)
    {
        transform.position = _parent.position + new Vector3(0, 2, 0);
        transform.rotation = _parent.rotation;
        transform.eulerAngles += new Vector3(ThrowAngle, 0, 0);

        // Physics is switched on here so that the force applied next can move it.
        GetComponent<Rigidbody>().isKinematic = false;

        GetComponent<Rigidbody>().AddForce(transform.forward * ForceFactor);
    }

    private void OnTriggerEnter(Collider entity)
    {
        // Only a terrain collider sets it off, and other triggers are ignored.
        if (!entity.GetComponent<TerrainCollider>())
        {
            return;
        }

        GameObject newParticle = Instantiate(ExplosionParticle);
        newParticle.transform.position = transform.position;

        Destroy(newParticle, 10);

        Collider[] collider = Physics.OverlapSphere(transform.position, 6);

        foreach (Collider col in collider)
        {
            if (col.tag == "LocalAvatar")
            {
                // Each hit deals a random 5 to 15 damage.
                col.GetComponent<GetDamage>().GetHit(Random.Range(5f, 15f));
            }
        }

        Destroy(gameObject);
    }
}
