/*
 * When the local avatar enters while the trigger is active, this waits 0.1 s. It then closes the
 * door and calls ElevatorSystem.StartMoving with this trigger's destination status.
 */
using UnityEngine;

public class ElevatorTrigger : MonoBehaviour
{
    [Header("Parameter")]
    public ElevatorSystem ES;
    public bool TriggerActive;
    public ElevatorDoors ElevatorDoors;
    /// <summary>
    /// This is the status passed to StartMoving, 1 or 2, naming the stop where the ride ends.
    /// </summary>
    public int NewElevatorStatusAfterUse;

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    private void OnTriggerEnter(Collider entity)
    {
        if(entity.tag != "LocalAvatar" || !TriggerActive)
        {
            return;
        }

        Invoke("CloseDoor", 0.1f);
    }

    private void OnTriggerExit(Collider entity)
    {
        if (entity.tag != "LocalAvatar" || !TriggerActive)
        {
            return;
        }

        // Leaving before the ride starts reopens the door and calls the ride off; StartMoving
        // turns the trigger off.
        CancelInvoke("CloseDoor");
        ElevatorDoors.OpenFlag = true;
    }

    private void CloseDoor()
    {
        ElevatorDoors.OpenFlag = false;
        ES.StartMoving(NewElevatorStatusAfterUse);
    }
}
