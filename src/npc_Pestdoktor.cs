/*
 * Deals 2 damage through the avatar's GetDamage component every 4 seconds while the local avatar
 * stays inside this trigger, provided its life was not 0 on entry.
 */
using UnityEngine;

public class NPC_Pestdoktor : MonoBehaviour
{
    [Header("Parameter")]
    public GetDamage Target;
    float timer;

    // Update is called once per frame
    void Update()
    {
        if (!Target) return;

        timer += Time.deltaTime;

        // The timer keeps its value when the target leaves, so after re-entry the next hit can
        // come before a full 4 seconds.
        if (timer < 4) return;

        timer = 0;
        Target.GetHit(2f);
    }

    private void OnTriggerEnter(Collider entity)
    {
        if (entity.tag != "LocalAvatar") return;

        if (entity.GetComponent<AvatarInformation>().life == 0)
        {
            Target = null;
            return;
        }

        Target = entity.GetComponent<GetDamage>();
    }

    private void OnTriggerExit(Collider entity)
    {
        if (entity.tag != "LocalAvatar") return;

        Target = null;
    }
}
