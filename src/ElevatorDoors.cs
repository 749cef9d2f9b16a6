/*
 * Slides two elevator doors along local X. Opening moves Doors[0] down to -0.006 and Doors[1] the
 * opposite way, while closing brings Doors[0] back to 0. A sound keeps playing while Doors[0] is
 * between the two ends.
 */
using UnityEngine;

public class ElevatorDoors : MonoBehaviour
{
    [Header("Door Objects")]
    public Transform[] Doors;

    [Header("Parameter")]
    public bool OpenFlag;
    /// <summary>
    /// At 0.01 per second, the full 0.006 of travel takes 0.6 s.
    /// </summary>
    public float SpeedFactor = 0.01f;

    private void Start()
    {
        
    }

    private void Update()
    {
        if (OpenFlag)
        {
            if (Doors[0].localPosition.x > -0.006f )
            {
                Doors[0].localPosition = new Vector3(Doors[0].localPosition.x - (SpeedFactor * Time.deltaTime), Doors[0].localPosition.y, Doors[0].localPosition.z);
                Doors[1].localPosition = new Vector3(Doors[1].localPosition.x + (SpeedFactor * Time.deltaTime), Doors[1].localPosition.y, Doors[1].localPosition.z);

                // An overshoot in the last frame is snapped to the exact end, which lets the exact
                // comparisons in the sound check below hold.
                if(Doors[0].localPosition.x < -0.006f)
                {
                    Doors[0].localPosition = new Vector3(-0.006f, Doors[0].localPosition.y, Doors[0].localPosition.z);
                    Doors[1].localPosition = new Vector3(0.006f, Doors[0].localPosition.y, Doors[0].localPosition.z);
                }
            }
        }
        
        if (!OpenFlag)
        {
            if (Doors[0].localPosition.x < 0f)
            {
                Doors[0].localPosition = new Vector3(Doors[0].localPosition.x + SpeedFactor * Time.deltaTime, Doors[0].localPosition.y, Doors[0].localPosition.z);
                Doors[1].localPosition = new Vector3(Doors[1].localPosition.x - SpeedFactor * Time.deltaTime, Doors[1].localPosition.y, Doors[1].localPosition.z);

                if (Doors[0].localPosition.x > 0)
                {
                    Doors[0].localPosition = new Vector3(0f, Doors[0].localPosition.y, Doors[0].localPosition.z);
                    Doors[1].localPosition = new Vector3(0f, Doors[0].localPosition.y, Doors[0].localPosition.z);
                }
            }
        }

        // Sound is started only while Doors[0] is neither closed at 0 nor fully open at -0.006, so
        // the snapping above is what stops it from being replayed.
        if (Doors[0].localPosition.x != 0f)
        {
            if (Doors[0].localPosition.x != -0.006f)
            {
                if (!GetComponent<AudioSource>().isPlaying)
                {
                    GetComponent<AudioSource>().Play();
                }
            }
        }
    }
}
