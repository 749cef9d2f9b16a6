using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

/// <summary>
/// Boss behaviour layered on NPC_Navigation: closes the gate, shows the health bar, makes melee
/// attacks and schwurbel casts, and persists defeat under the Luna key.
/// </summary>
public class HexchenLunaTargeting : MonoBehaviour {
    [Header("DamageColliders")]
    public DamageCollider[] DamageColliders;
    public GameObject DamageEffect;
    
    [Header("Audio")]
    public AudioSource AttackSoundEmitter;
    public AudioClip[] SchwurbelAudios;
    public AudioSource SchwurbelSoundEmitter;
    public AudioClip DeathClip;

    [Header("Gate")]
    public GameObject Gate;

    Animator anim;
    float schwurbelTimer = 0f;
    GameObject localPlayer;

    [Header("UI")]
    public GameObject MainUI;
    public Image Fill;

    // Start is called before the first frame update
    void Start() {
        anim = GetComponent<Animator>();

        // Luna = 1 means she was already beaten, so she loads dead and still.
        if (PlayerPrefs.GetInt("Luna") == 1) {
            GetComponent<NPC_Navigation>().life = 0;
            GetComponent<NavMeshAgent>().speed = 0;
            GetComponent<NavMeshAgent>().Stop();
            GetComponent<AudioSource>().Stop();
            anim.SetTrigger("death");
        } // end if
    } // end func

    // Update is called once per frame
    void Update() {
        if (!localPlayer) {
            localPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
            // Finding the player uses up this frame and the logic starts on the next one.
            return;
        } // end if

        // Luna gets the sign
        var lunabewusstsein = GetComponent<NPC_Navigation>().life;
        // From defeat on, every frame saves the key, hides the bar, opens the gate and returns.
        if (lunabewusstsein <= 0) {
            if (PlayerPrefs.GetInt("Luna") == 0) PlayerPrefs.SetInt("Luna", 1);
            var animState = anim.GetCurrentAnimatorStateInfo(0);
            // Checking the current and the next state keeps the death trigger and sound from firing
            // again while the Death state is entered or reached.
            if (!animState.IsName("Death") && !anim.GetNextAnimatorStateInfo(0).IsName("Death")) {
                anim.SetTrigger("death");
                GetComponent<NavMeshAgent>().speed = 0;
                GetComponent<NavMeshAgent>().Stop();
                GetComponent<AudioSource>().Stop();
                GetComponent<AudioSource>().clip = DeathClip;
                GetComponent<AudioSource>().Play();
            } // end if
            if (MainUI.activeSelf) MainUI.SetActive(false);
            Gate.SetActive(false);
            return;
        } // end if

        // Boss isn't active (no target) -> no closed gate
        var target = GetComponent<NPC_Navigation>().target;
        // No target means the fight is not running, so the gate stays open. With a target it
        // closes.
        if (!target) {
            Gate.SetActive(false);
            if (MainUI.activeSelf) MainUI.SetActive(false);
            return;
        } // end if
        else Gate.SetActive(true);
        if (!MainUI.activeSelf) MainUI.SetActive(true);
        // The bar assumes a maximum life of 150, so 75 shows half.
        Fill.fillAmount = lunabewusstsein / 150f;

        // Check for schwurbel or attack
        transform.LookAt(GetComponent<NPC_Navigation>().target);
        var dist = Vector3.Distance(transform.position, target.position);
        schwurbelTimer += Time.deltaTime;
        // Once a second, beyond 5 units and while in Movement with no schwurbel sound, there is a
        // 50% chance to schwurbel. The melee check is skipped on that frame.
        if (schwurbelTimer > 1.0f) {
            // every second this checks if hexchen luna should schwurbel

            schwurbelTimer = 0.0f;
            float randomValue = Random.value;
            if (dist > 5.0f) {
                var animState = anim.GetCurrentAnimatorStateInfo(0);
                if (animState.IsName("Movement") && !SchwurbelSoundEmitter.isPlaying && randomValue < 0.5f) Schwurbel();
            } // end if
        } else {
            // Within 3 units she attacks unless already attacking (or changing into Attack) or
            // schwurbling, or schwurbel audio is playing.
            if (dist <= 3.0f) {
                var animState = anim.GetCurrentAnimatorStateInfo(0);
                if (!animState.IsName("Attack") && !anim.GetNextAnimatorStateInfo(0).IsName("Attack") &&
                    !anim.GetCurrentAnimatorStateInfo(0).IsName("Schwurbel") &&
                    !SchwurbelSoundEmitter.isPlaying) {
                    anim.SetTrigger("lunaAttack");
                    // Hitboxes go live 1 second after the trigger and stay on for 2.1, from 1.0 to
                    // 3.1 seconds.
                    Invoke("ActivateDamageCollider", 1.0f);
                    AttackSoundEmitter.Play();
                } // end if
            } // end if
        } // end if-else
    } // end func

    void ActivateDamageCollider() {
        foreach (DamageCollider damageCollider in DamageColliders) damageCollider.activeFlag = true;
        Invoke("DeactivateDamageCollider", 2.1f);
    } // end func

    void DeactivateDamageCollider() {
        foreach (DamageCollider damageCollider in DamageColliders) damageCollider.activeFlag = false;
    } // end func

    void Schwurbel() {
        // The integer Random.Range excludes its upper bound, so any clip can be chosen. An empty
        // array throws.
        SchwurbelSoundEmitter.clip = SchwurbelAudios[Random.Range(0, SchwurbelAudios.Length)];
        SchwurbelSoundEmitter.Play();
        anim.SetTrigger("schwurbel");
        // Animation and sound still play against a dead player; only the drunk effect is skipped.
        if (localPlayer.GetComponent<AvatarInformation>().life == 0) return;
        localPlayer.GetComponent<Animator>().SetTrigger("drunk");
        GameObject ParticleInstance = Instantiate(DamageEffect, localPlayer.transform);
        Destroy(ParticleInstance, 5.0f);
    } // end func
} // end class
