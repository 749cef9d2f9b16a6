using UnityEngine;

/// <summary>
/// This only holds buff objects for the Inspector and has no behaviour here.
/// </summary>
public class BuffManager : MonoBehaviour
{
    [Header("Buffs")]
    public GameObject[] buffs;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
