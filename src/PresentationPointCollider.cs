/*
 * Stops whatever enters the trigger, turns it 90 degrees left and shows its AvatarName; it needs
 * an Animator and AvatarInformation.
 */
using UnityEngine;
using UnityEngine.UI;

public class PresentationPointCollider : MonoBehaviour
{
    [Header("UI Elements")]
    public Text TextAvatarName;

    void OnTriggerEnter(Collider entity)
    {
        entity.GetComponent<Animator>().SetFloat("vSpeed", 0);
        entity.transform.Rotate(0, -90, 0);
        TextAvatarName.text = entity.GetComponent<AvatarInformation>().AvatarName;
    }
}
