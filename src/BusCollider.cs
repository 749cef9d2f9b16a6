/*
 * Removes the fences in one of two ways. At start this happens when the saved "Hafen" value is
 * nonzero. Otherwise it happens when the bus's collider enters this trigger at a speed of at least
 * limit, which also shows the explosion.
 */
using UnityEngine;

public class BusCollider : MonoBehaviour
{
    [Header("Objects")]
    public GameObject Explosion;
    public GameObject[] Fences;
    public float limit = 35;

    private void Start()
    {
        if(PlayerPrefs.GetInt("Hafen") == 0)
        {
            return;
        }
     
        foreach(GameObject fence in Fences)
        {
            Destroy(fence);
        }
    }

    private void OnTriggerEnter(Collider entity)
    {
        if(PlayerPrefs.GetInt("Hafen") == 1)
        {
            return;
        }

        if (entity.name != "BusCollider")
        {
            return;
        }

        // Speed comes from the BusControl on the collider's parent, so a bus at 30 against the
        // default limit of 35 leaves the fences standing.
        if(entity.transform.parent.GetComponent<BusControl>().speed < limit)
        {
            return;
        }

        Explosion.SetActive(true);

        foreach (GameObject fence in Fences)
        {
            Destroy(fence);
        }
    }
}
