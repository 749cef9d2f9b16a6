using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class HaunebuSound : MonoBehaviour
{
    [Header("Parameter")]
    public HaunebulControl Haunebul;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Pitch is 0.4 at rest and rises 0.01 per speed unit, reaching 1.0 at the cap of 60.
        GetComponent<AudioSource>().pitch = 0.01f * Haunebul.Speed + 0.4f;
    }
}
