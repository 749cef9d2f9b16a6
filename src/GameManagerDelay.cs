using UnityEngine;

/// <summary>
/// GameManager's Start, and with it the save load, runs only once this enables it.
/// </summary>
public class GameManagerDelay : MonoBehaviour
{
    public GameManager gm;
    public FadeInGame fadeIn;
    public float delay = 5;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("Delay", delay);
    }

    void Delay()
    {
        gm.enabled = true;
        fadeIn.enabled = true;
    }
}
