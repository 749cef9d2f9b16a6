/*
 * Runs the avatar's attacks and healing by spending and restoring schwurbel and life on the
 * AvatarInformation of the same object. Each attack checks that the avatar is alive, that its
 * cooldown flag is clear and that a random cost fits; then it deducts the cost, sets the flag,
 * schedules a reset by name with Invoke, plays a sound and fires an Animator trigger. Weapon and
 * syringe attacks switch on the DamageColliderPlayer of the weapon's first child, which their
 * resets switch off. The discus attack hides the held weapon and throws a copy.
 */
using UnityEngine;

public class AvatarInteraction : MonoBehaviour
{
    [Header("Action Flags")]
    public bool StandardAttackActive = false;
    public bool WeaponAttackActive = false;
    public bool DiskusAttackActive = false;
    public bool SyringeAttackActive = false;

    [Header("Dynamite")]
    public GameObject Dynamite;

    void Start () {
    }

    void Update () {
    }

    /// <summary>
    /// Cost 10 to 15; one third of it comes back as life, e.g. cost 12 takes 12 schwurbel and gives
    /// 4 life, capped at 100.
    /// </summary>
    public void StandardAttack()
    {
        if (GetComponent<AvatarInformation>().life <= 0)
            return;

        if (StandardAttackActive)
            return;

        float schwurbelConsumption = Random.Range(10f, 15f);

        // With schwurbel 11 and cost 12 the attack is refused, and no cooldown starts.
        if ((GetComponent<AvatarInformation>().schwurbel - schwurbelConsumption) < 0)
            return;

        GetComponent<AvatarInformation>().schwurbel -= schwurbelConsumption;
        GetComponent<AvatarInformation>().life += (schwurbelConsumption/3.0f);

        if (GetComponent<AvatarInformation>().life > 100)
            GetComponent<AvatarInformation>().life = 100;

        StandardAttackActive = true;
        Invoke("ResetStandardAttack", 2);

        // geschwurbel must not be empty; the int Random.Range excludes its upper bound, so any
        // clip can be picked.
        AudioClip clip = GetComponent<AvatarInformation>().geschwurbel[Random.Range(0, GetComponent<AvatarInformation>().geschwurbel.Length)];

        GetComponent<AudioSource>().clip = clip;
        GetComponent<AudioSource>().Play();
        GetComponent<Animator>().SetTrigger("attackStandard");

        // Everything within 10 units of the avatar on any layer is a candidate.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, 10);

        foreach (Collider c in hitColliders)
        {
            if (c.tag == "Enemy")
            {
                // dir points from the target to the player, so an angle above 90 means the target
                // is in the player's front half.
                Vector3 dir = (transform.position - c.transform.position);
                float angle = Vector3.Angle(transform.forward, dir);

                if (Mathf.Abs(angle) > 90)
                    c.GetComponent<NPC_Navigation>().GetDamage("schwurbeln", schwurbelConsumption, transform);
            }
            else if (c.tag == "ReptiloidSpawn")
            {
                Vector3 dir = (transform.position - c.transform.position);
                float angle = Vector3.Angle(transform.forward, dir);

                if (Mathf.Abs(angle) > 90)
                    c.GetComponent<NPC_Navigation>().GetDamage("schwurbeln", schwurbelConsumption, transform);
            }
            else if (c.GetComponent<Winfin>())
            {
                c.GetComponent<Winfin>().FleeFromPlayer();
            }
        }
    }

    /// <summary>
    /// Cost 5 to 10, with a 1.5 s cooldown; needs a WeaponClone whose first child carries
    /// DamageColliderPlayer.
    /// </summary>
    public void WeaponAttack(AudioClip _clip, GameObject _soundEmitter)
    {
        if (GetComponent<AvatarInformation>().life <= 0)
            return;

        if (WeaponAttackActive)
            return;

        float schwurbelConsumption = Random.Range(5f, 10f);

        if ((GetComponent<AvatarInformation>().schwurbel - schwurbelConsumption) < 0)
            return;

        GetComponent<AvatarInformation>().WeaponClone.transform.GetChild(0).GetComponent<DamageColliderPlayer>().isActive = true;

        GameObject soundEmitter = Instantiate(_soundEmitter, transform);
        soundEmitter.GetComponent<AudioSource>().clip = _clip;
        soundEmitter.GetComponent<AudioSource>().Play();
        // The emitter lives 1.5 s, as long as the cooldown.
        Destroy(soundEmitter, 1.5f);

        GetComponent<AvatarInformation>().schwurbel -= schwurbelConsumption;

        WeaponAttackActive = true;
        Invoke("ResetWeaponAttack", 1.5f);

        GetComponent<Animator>().SetTrigger("attackWeapon");
    }

    /// <summary>
    /// Cost 10 to 25; the throw starts 0.7 s in and the held weapon reappears when the cooldown
    /// ends at 2.13333 s.
    /// </summary>
    public void DiscusAttack(AudioClip _clip, GameObject _soundEmitter)
    {
        if (GetComponent<AvatarInformation>().life <= 0)
            return;

        if (DiskusAttackActive)
            return;

        float schwurbelConsumption = Random.Range(10f, 25f);

        if ((GetComponent<AvatarInformation>().schwurbel - schwurbelConsumption) < 0)
            return;

        GameObject soundEmitter = Instantiate(_soundEmitter, transform);
        soundEmitter.GetComponent<AudioSource>().clip = _clip;
        soundEmitter.GetComponent<AudioSource>().Play();
        Destroy(soundEmitter, 1.5f);

        GetComponent<AvatarInformation>().schwurbel -= schwurbelConsumption;

        DiskusAttackActive = true;
        Invoke("ResetDiscusAttack", 2.13333f);

        GetComponent<Animator>().SetTrigger("throw");
        Invoke("StartDiskus", 0.7f);
    }

    /// <summary>
    /// Cost 10 to 25 with a 0.8 s cooldown; needs the same child DamageColliderPlayer as
    /// WeaponAttack.
    /// </summary>
    public void SyringeAttack(AudioClip _clip, GameObject _soundEmitter)
    {
        if (GetComponent<AvatarInformation>().life <= 0)
            return;

        if (SyringeAttackActive)
            return;

        float schwurbelConsumption = Random.Range(10f, 25f);

        if ((GetComponent<AvatarInformation>().schwurbel - schwurbelConsumption) < 0)
            return;

        GetComponent<AvatarInformation>().WeaponClone.transform.GetChild(0).GetComponent<DamageColliderPlayer>().isActive = true;

        GameObject soundEmitter = Instantiate(_soundEmitter, transform);
        soundEmitter.GetComponent<AudioSource>().clip = _clip;
        soundEmitter.GetComponent<AudioSource>().Play();
        Destroy(soundEmitter, 1.5f);

        GetComponent<AvatarInformation>().schwurbel -= schwurbelConsumption;

        SyringeAttackActive = true;
        Invoke("ResetSyringeAttack", 0.8f);

        GetComponent<Animator>().SetTrigger("syringe");
    }

    public void UseHealth()
    {
        if (GetComponent<AvatarInformation>().life <= 0)
            return;

        // Refused only when both values are full; the caps below set exactly 100, so the equality
        // holds after a clamp.
        if ((GetComponent<AvatarInformation>().life == 100) && (GetComponent<AvatarInformation>().schwurbel == 100))
            return;

        if (GetComponent<AvatarInformation>().glauboli == 0)
            return;

        GetComponent<AvatarInformation>().glauboli--;

        // e.g. life 80 plus 30 gives 110, clamped to 100.
        float life = Random.Range(25f, 50f);

        GetComponent<AvatarInformation>().life += life;

        if (GetComponent<AvatarInformation>().life > 100)
            GetComponent<AvatarInformation>().life = 100;

        float schwurbel = Random.Range(30f, 60f);

        GetComponent<AvatarInformation>().schwurbel += schwurbel;

        if (GetComponent<AvatarInformation>().schwurbel > 100)
            GetComponent<AvatarInformation>().schwurbel = 100;
    }

    void ResetStandardAttack()
    {
        StandardAttackActive = false;
    }

    void ResetWeaponAttack()
    {
        // Checked because LoadWeapon can destroy the clone during the cooldown, or load the discus,
        // which has no child.
        if (GetComponent<AvatarInformation>().WeaponClone && GetComponent<AvatarInformation>().WeaponClone.transform.childCount > 0)
            GetComponent<AvatarInformation>().WeaponClone.transform.GetChild(0).GetComponent<DamageColliderPlayer>().isActive = false;
        WeaponAttackActive = false;
    }

    void StartDiskus()
    {
        // The empty parent holds the throw orientation, avatar yaw plus 90; destroying it after
        // 1.5 s also destroys the thrown copy under it.
        GameObject weaponDummy = new GameObject();
        weaponDummy.transform.position = GetComponent<AvatarInformation>().RightHand.transform.position;
        weaponDummy.transform.eulerAngles = transform.eulerAngles + new Vector3(0, 90, 0);

        // The copy is taken from the held clone, which then stays hidden until ResetDiscusAttack.
        GameObject newWeapon = Instantiate(GetComponent<AvatarInformation>().WeaponClone, weaponDummy.transform);
        GetComponent<AvatarInformation>().WeaponClone.SetActive(false);

        newWeapon.transform.position = GetComponent<AvatarInformation>().RightHand.transform.position;
        Destroy(weaponDummy, 1.5f);

        // Here the DamageColliderPlayer sits on the copy's root, not on a child as in the other
        // attacks.
        newWeapon.GetComponent<DamageColliderPlayer>().isActive = true;
        newWeapon.GetComponent<Animator>().SetTrigger("throw");
    }

    void ResetDiscusAttack()
    {
        DiskusAttackActive = false;

        // LoadWeapon may have destroyed the clone during the cooldown.
        if (GetComponent<AvatarInformation>().WeaponClone)
            GetComponent<AvatarInformation>().WeaponClone.SetActive(true);
    }

    void ResetSyringeAttack()
    {
        SyringeAttackActive = false;
        if (GetComponent<AvatarInformation>().WeaponClone && GetComponent<AvatarInformation>().WeaponClone.transform.childCount > 0)
            GetComponent<AvatarInformation>().WeaponClone.transform.GetChild(0).GetComponent<DamageColliderPlayer>().isActive = false;
    }
}
