/*
 * Destroys this gate once KingFloData's life reaches zero. Until then, the fences are shown only
 * while KingFloData has a Target.
 */
using UnityEngine;

public class KingFloGate : MonoBehaviour
{
    [Header("Data")]
    public GameObject Fences;

    public KingFlo KingFloData;

    private void Start()
    {
        
    }

    private void Update()
    {
        if (KingFloData.life <= 0)
        {
            Destroy(gameObject);
        }
        else
        {
            if (!KingFloData.Target)
            {
                Fences.SetActive(false);
            }
            else
            {
                Fences.SetActive(true);
            }
        }
    }
}
