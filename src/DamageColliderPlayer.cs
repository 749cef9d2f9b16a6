/*
 * Deals weapon damage on trigger contact. Without FloPlusActive it hits NPC_Navigation targets;
 * with it, it hits KingFlo. With FloPlusActive, touching any other solid collider that is not
 * Zepter or an avatar breaks the weapon.
 */
using UnityEngine;

public class DamageColliderPlayer : MonoBehaviour {
    [Header("Parameter")]
    public bool isActive = false;
    public bool FloPlusActive = false;
    public GameObject DestroyWeapon;

    GameObject LocalPlayer = null;
    public float maxDamage = 10f;

    // Start is called before the first frame update
    void Start() {
        LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
    }

    private void OnTriggerEnter(Collider entity) {
        if (!isActive) return;

        // if entity is an NPC
        if (entity.GetComponent<NPC_Navigation>() && !FloPlusActive) {
            // Clearing isActive limits each activation to one hit until something sets it true
            // again.
            isActive = false;
            // Damage is uniform between half and full maxDamage, so 5 to 10 for the default 10.
            float dmg = Random.Range(maxDamage / 2, maxDamage);
            entity.GetComponent<NPC_Navigation>().GetDamage("schultüte", dmg, LocalPlayer.transform);
        } else if (entity.GetComponent<KingFlo>() && FloPlusActive) {
            isActive = false;
            float dmg = Random.Range(maxDamage / 2, maxDamage);
            entity.GetComponent<KingFlo>().GetDamage(dmg);
        } else if (!entity.GetComponent<KingFlo>() && FloPlusActive && entity.name != "Zepter" &&
                   !entity.GetComponent<AvatarController>() && !entity.isTrigger) {
            GameObject DestroyWeaponInstance = Instantiate(DestroyWeapon, transform);
            // Unparenting lets the effect outlive Destroy(gameObject) below; LoadWeapon(0) gives
            // the avatar slot 0.
            DestroyWeaponInstance.transform.parent = null;
            Destroy(DestroyWeaponInstance, 5f);
            LocalPlayer.GetComponent<AvatarInformation>().LoadWeapon(0);
            Destroy(gameObject);
        } // end if-else
    } // end func
} // end class
