/*
 * Kills what enters. An object named "Winfin+" is destroyed and the saved "Winfin" flag is set to
 * 1, while the local avatar takes 1000000 damage. Only for these two cases is a copy of
 * DeathParticle shown at the template's pose for 5 s.
 */
using UnityEngine;

public class WinfinDeathTrigger : MonoBehaviour
{
    [Header("Death Particle")]
    public GameObject DeathParticle;

    private void OnTriggerEnter(Collider entity)
    {
        if(entity.name == "Winfin+")
        {
            Destroy(entity.gameObject);

            PlayerPrefs.SetInt("Winfin", 1);
        }
        else if(entity.tag == "LocalAvatar")
        {
            entity.GetComponent<GetDamage>().GetHit(1000000);
        }
        else
        {
            return;
        }

        GameObject particle = Instantiate(DeathParticle);
        particle.SetActive(true);
        particle.transform.position = DeathParticle.transform.position;
        particle.transform.eulerAngles = DeathParticle.transform.eulerAngles;

        Destroy(particle, 5);
    }
}
