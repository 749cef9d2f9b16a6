/*
 * Spawns a ball as a child of this object and pushes it forward with thrust. Each spawn destroys
 * the previous ball and schedules the next spawn, so a fresh ball appears every respawnTimer
 * seconds.
 */
using UnityEngine;

public class BallTisch : MonoBehaviour
{
    [Header("Parameter")]
    public GameObject Ball;
    GameObject BallInstance;

    public float respawnTimer = 3.3f;
    public float thrust = 100;

    private void Start()
    {
        SpawnBall();
    }

    private void Update()
    {

    }

    void SpawnBall()
    {
        if (BallInstance)
        {
            Destroy(BallInstance);
        }

        BallInstance = Instantiate(Ball, transform);
        BallInstance.GetComponent<Rigidbody>().AddForce(BallInstance.transform.forward * thrust);

        Invoke("SpawnBall", respawnTimer);
    }
}
