/*
 * Boards the linked submarine when the LocalAvatar enters this trigger.
 */
using UnityEngine;

public class SubmarineBoardingTrigger : MonoBehaviour
{
    public SubmarineControl Controller;

    void OnTriggerEnter(Collider entity)
    {
        if (entity.tag != "LocalAvatar") return;

        Controller.Board();
    }
}
