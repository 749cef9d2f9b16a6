/*
 * Each click toggles openFlag and plays a sound. Update then swings the door's local Z angle
 * toward openAngle or closeAngle at multiplier degrees per second.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    [Header("Parameter")]
    public GameObject door;
    public bool openFlag = false;
    public float currentAngle = 0f;
    public float closeAngle = 0f;
    public float openAngle = -95f;
    public float multiplier = 10f;

    void OnMouseDown()
    {
        openFlag = !openFlag;
        GetComponent<AudioSource>().Play();
    }

    private void Update()
    {
        if (openFlag && currentAngle > openAngle)
        {
            // With the defaults, the full 95-degree swing takes 9.5 s.
            currentAngle -= Time.deltaTime * multiplier;
        }
        else if (!openFlag && currentAngle < closeAngle)
        {
            currentAngle += Time.deltaTime * multiplier;
        }

        door.transform.localEulerAngles = new Vector3(0, 0, currentAngle);
    }
}
