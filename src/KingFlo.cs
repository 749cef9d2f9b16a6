using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Boss with 400 life. Its attack depends on distance to Target, and defeat is persisted under the
/// KingFlo key.
/// </summary>
public class KingFlo : MonoBehaviour {
    
    [Header("Animators")]
    public Animator MainAnim;
    public Animator BodyAnim;
    
    [Header("Trigger")]
    public bool AttackHurl = false;
    public bool Attack = false;
    public bool AttackGranate = false;
    public bool AttackGranateActiveFlag = false;
    public bool NewDestination = false;

    [Header("Sounds")]
    public AudioClip[] Clips;

    [Header("Water Attack")]
    public ParticleSystem WaterAttack;
    public DamageCollider WaterAttackCollider;
    
    [Header("Attack")]
    public DamageCollider AttackCollider;
    
    [Header("Granate Attack")]
    public GameObject GranatePrefab;

    [Header("Fight Parameter")]
    public Transform Target;
    
    [Header("UI")]
    public GameObject MainUI;
    public Image Fill;

    NavMeshAgent agent;

    [Header("Parameter")]
    public float life = 400f;

    // Start is called before the first frame update
    void Start() {
        agent = GetComponent<NavMeshAgent>();

        // KingFlo = 1 means already defeated, so he loads in the same pose used on defeat.
        if (PlayerPrefs.GetInt("KingFlo") == 1) {
            life = 0;
            agent.Stop();
            MainAnim.SetTrigger("die");
            BodyAnim.SetTrigger("die");

            Transform BodyAnimTransform = BodyAnim.transform;
            BodyAnimTransform.localEulerAngles = new Vector3(-2, 0f, 0.325f);
        }
    } // end func

    // Update is called once per frame
    void Update() {
        if (life <= 0f) {
            MainUI.SetActive(false);
            return;
        } // end if

        // animator speed
        var currentSpeed = agent.velocity.magnitude / agent.speed;
        // Speed relative to the agent's maximum: 0 standing, 1 at full speed.
        MainAnim.SetFloat("speed", currentSpeed);

        // has target
        if (Target) {
            // check for new destination; a boss stopped on losing the player walks again
            if (agent.isStopped) agent.Resume();
            if (Vector3.Distance(agent.destination, Target.position) > 0.25f) agent.SetDestination(Target.position);

            // check for attackType
            var dist = Vector3.Distance(transform.position, Target.position);
            // Distance bands: 4 to 5 hurl, up to 4 melee, 9 to 11 grenade. Between 5 and 9, or
            // beyond 11, he does not attack. Each flag keeps an attack from restarting while its
            // window is still open.
            if (dist > 4.0f && dist < 5.0f && !WaterAttackCollider.activeFlag) {
                AttackHurl = true;
            } else if (dist <= 4.0f && !AttackCollider.activeFlag) {
                Attack = true;
            } else if (dist >= 9.0f && dist <= 11.0f && !AttackGranateActiveFlag) {
                AttackGranate = true;
            } // end if

            // look to player
            transform.LookAt(Target);

            // lost player
            if (dist > 500.0f) {
                // Beyond 500 units he gives up and stops.
                Target = null;
                agent.Stop();
            }
            
            // update UI
            if (!MainUI.activeSelf) MainUI.SetActive(true);
            // Fill is a fraction of 400, so 100 life shows a quarter.
            Fill.fillAmount = life / 400f;
        } else MainUI.SetActive(false);

        // attack types (hurl, incoming heal)
        if (AttackHurl) {
            // The water hitbox stays live for 2 seconds.
            Invoke("ResetWaterCollider", 2.0f);
            WaterAttackCollider.activeFlag = true;
            WaterAttack.Play();
            BodyAnim.SetTrigger("attackHurl");
            AttackHurl = false;
        } // end if

        if (Attack) {
            // The melee hitbox stays live for 2 seconds.
            Invoke("ResetCollider", 2.0f);
            AttackCollider.activeFlag = true;
            MainAnim.SetTrigger("attack");
            Attack = false;
        } // end if

        if (AttackGranate) {
            AttackGranate = false;
            AttackGranateActiveFlag = true;
            MainAnim.SetTrigger("stomp");

            // instantiate granate
            GameObject granate = Instantiate(GranatePrefab);
            granate.GetComponent<ReichsapfelGranate>().Throw(gameObject.transform);

            // pick a random audio and play it
            AudioClip clip = Clips[Random.Range(0, Clips.Length)];
            GetComponent<AudioSource>().clip = clip;
            GetComponent<AudioSource>().Play();

            // Another grenade is possible no sooner than 2 seconds later.
            Invoke("ResetAttackGranate", 2.0f);
        } // end if

        // workaround for betrayal invokes
        if (NewDestination) {
            NewDestination = false;
            // Setting NewDestination from outside makes the next Update target the LocalAvatar.
            // This throws when no object has that tag.
            Target = GameObject.FindGameObjectWithTag("LocalAvatar").transform;
        } // end if
    } // end func

    void ResetWaterCollider() {
        WaterAttackCollider.activeFlag = false;
    } // end func

    void ResetCollider() {
        AttackCollider.activeFlag = false;
    } // end func

    void ResetAttackGranate() {
        AttackGranateActiveFlag = false;
    } // end func

    public void GetDamage(float dmgValue) {
        // if life is 0 do nothing
        if (life == 0) return;

        // no one hit him -> Player betrays her  Lord 
        if (!Target) Target = GameObject.FindGameObjectWithTag("LocalAvatar").transform;
        
        life -= dmgValue;
        // still life remaining
        if (life > 0f) MainAnim.SetTrigger("hit");
        // kung flo is defeated
        else {
            life = 0;
            // Saved so Start restores the dead state on the next load.
            PlayerPrefs.SetInt("KingFlo", 1);
            Target = null;
            agent.Stop();
            MainAnim.SetTrigger("die");
            BodyAnim.SetTrigger("die");

            Transform BodyAnimTransform = BodyAnim.transform;
            BodyAnimTransform.localEulerAngles = new Vector3(-2, 0f, 0.325f);
            BodyAnim.GetComponent<AudioSource>().Play();
        }
    } // end func
} // end class
