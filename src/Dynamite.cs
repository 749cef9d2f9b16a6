/*
 * Placed dynamite runs on two timers. After 8 s, the first GlobusSprengung target within 25 units
 * switches on its camera. After 10 s, it damages the local avatar and enemies in range according
 * to distance and starts any boss fight in range. It then leaves a 10 s particle effect and
 * destroys itself.
 */
using UnityEngine;

public class Dynamite : MonoBehaviour
{
    [Header("Explosion")]
    public GameObject ExplosionParticle;

    private void Start()
    {
        Invoke("CheckEntitesInRange", 8f);
        Invoke("Explosion", 10f);
    }

    private void CheckEntitesInRange()
    {
        Collider[] collider = Physics.OverlapSphere(transform.position, 25);

        foreach(Collider col in collider)
        {
            if (col.name == "GlobusStatue" || col.name == "Destroyable Van")
            {
                col.GetComponent<GlobusSprengung>().SwitchOnCamera();

                break;
            }
        }
    }

    public void Explosion()
    {
        Collider[] collider = Physics.OverlapSphere(transform.position, 25);

        for (int i = 0; i < collider.Length; i++)
        {
            if (collider[i].tag == "LocalAvatar")
            {
                float damageValue = CalculateDamageValue(Vector3.Distance(transform.position, collider[i].transform.position));
                collider[i].GetComponent<GetDamage>().GetHit(damageValue);
            }
            else if (collider[i].tag == "Enemy")
            {
                float damageValue = CalculateDamageValue(Vector3.Distance(transform.position, collider[i].transform.position));
                collider[i].GetComponent<NPC_Navigation>().GetDamage("dynamite", damageValue, null);
            }
            else if(collider[i].tag == "BossTrigger")
            {
                if (collider[i].GetComponent<BossTrigger>())
                {
                    collider[i].GetComponent<BossTrigger>().ActivateBossFight();
                }
            }
        }

        // The particle is detached so it outlives the Destroy below, and it is reset to unit
        // scale.
        GameObject newParticle = Instantiate(ExplosionParticle, transform);
        newParticle.transform.parent = null;
        newParticle.transform.localScale = Vector3.one;
        Destroy(newParticle, 10);

        Destroy(gameObject);
    }

    /// <summary>
    /// Damage is 25 divided by the distance, times a random 15 to 30. At 5 units this gives 75 to
    /// 150, and at the 25-unit edge it gives 15 to 30.
    /// </summary>
    float CalculateDamageValue(float _distance)
    {
        float multiplicator = 25 / _distance;

        float damageValue = multiplicator * Random.Range(15f, 30f);

        return damageValue;
    }
}
