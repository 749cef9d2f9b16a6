/*
 * Drives a boardable submarine. Each boarded Update eases Speed toward requestedSpeed, moves the
 * hull forward, rolls it with the horizontal axis and turns it from the roll angle. It also climbs
 * or dives with depthRuder, never above y 69. The four collision flags, set and cleared from the
 * side colliders, block movement toward a touched side. At life 0 the hull sinks until it touches
 * bottom; 5 s later the avatar is killed, and ResetSubmarine runs 5 s after that. Unboard parks
 * the hull at the anchor pose a harbour collider supplied.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class SubmarineControl : MonoBehaviour
{
    [Header("Parameter")]
    public float requestedSpeed;
    public float Speed;
    public float life = 10000;
    public bool isBoarded;
    /// <summary>
    /// y minus 69: 0 at the height cap and negative below it.
    /// </summary>
    public float depth;
    /// <summary>
    /// Sink rate and pitch target in one value: positive sinks the hull and tilts the nose toward
    /// that many degrees.
    /// </summary>
    public float depthRuder;
    public float sideRuder;
    public bool bottomCollision;
    public bool frontCollision;
    public bool backCollision;
    public bool topCollision;

    [Header("Anchor")]
    public GameObject AnchorButton;
    public Vector3 AnchorPos;
    public Vector3 AnchorEuler;
    public Transform ExitTransform;
    public GameObject Gangway;

    [Header("ResetCondition")]
    public GameObject ResetGangway;

    [Header("Cameras & Canvases")]
    public GameObject SubmarineCamera;
    public GameObject MainCamera;
    public GameObject CanvasStandard;
    public GameObject CanvasSubmarine;

    [Header("Sounds")]
    public AudioClip[] CrashSounds;
    public GameObject SoundEmitter;
    public AudioSource Music;
    public AudioSource BackgroundMusic;

    [Header("Moon")]
    public SepticMoonLight MoonLight;

    private GameObject LocalPlayer;
    /// <summary>
    /// Seconds spent resting on the bottom after life reaches 0; it is set to -1000 once the death
    /// sequence starts, so the sequence cannot fire again before ResetSubmarine zeroes it.
    /// </summary>
    private float deathTimer;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (LocalPlayer == null)
        {
            LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
            return;
        }

        if (!isBoarded) return;

        // E.g. Speed 0, requestedSpeed 10, dt 1/60: t is 0.0083, so Speed becomes 0.083.
        Speed = Mathf.Lerp(Speed, requestedSpeed, Time.deltaTime * 0.5f);
        
        // The anchor button appears only with an anchor supplied, |Speed| at most 0.25 and the
        // hull exactly at the cap; the exact compare works because the clamp below writes 69.
        if (AnchorPos == Vector3.zero || Mathf.Abs(Speed) > 0.25f || transform.position.y != 69)
        {
            AnchorButton.SetActive(false);
        } else
        {
            AnchorButton.SetActive(true);
        }

        GetComponent<Animator>().speed = Mathf.Abs(requestedSpeed / 3.5f);
        depth = transform.position.y - 69;
        
        // Front contact allows only reverse and back contact only forward; front wins if both are
        // set. The free range is -8..14.
        if (frontCollision)
        {
            Speed = Mathf.Clamp(Speed, -8, 0);
        }
        else if (backCollision)
        {
            Speed = Mathf.Clamp(Speed, 0, 14);
        } else
        {
            Speed = Mathf.Clamp(Speed, -8, 14);
        }

        // Engine pitch runs from 0.462 at rest to 0.994 at requestedSpeed ±14.
        float pitch = 0.038f * Mathf.Abs(requestedSpeed) + 0.462f;

        GetComponent<AudioSource>().pitch = pitch;
        if (requestedSpeed != 0 && !GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().Play();
        } else if (requestedSpeed == 0 && GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().Stop();
        }

        transform.position += transform.forward * Time.deltaTime * Speed;

        // Roll input scales with speed, full at |Speed| 14 and none when stopped.
        transform.Rotate(0, 0,-Input.GetAxis("Horizontal") * (Mathf.Abs(Speed) / 14));

        // Roll is limited to |Speed|*2 degrees each way. Euler z of 180 or less counts as positive
        // and above 180 as negative. E.g. at Speed 10 a z of 330 is set to -20.
        if (transform.localEulerAngles.z <= 180 && transform.localEulerAngles.z > Mathf.Abs(Speed) * 2)
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, Mathf.Abs(Speed) * 2);
        }
        else if (transform.localEulerAngles.z > 180 && transform.localEulerAngles.z < (360 - Mathf.Abs(Speed) * 2))
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, Mathf.Abs(Speed) * -2);
        }

        if (Input.GetAxis("Horizontal") == 0 || Mathf.Abs(Speed) <= 0.25f) transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, Mathf.LerpAngle(transform.localEulerAngles.z, 0, Time.deltaTime * 1));
        // Turn rate comes from roll. Since roll never passes 28°, negative rolls sit at 332 or
        // more, and z ≥ 330 is read as z-360. E.g. z 20, Speed 8, dt 1/60 turns yaw by about
        // -0.011°; reversing flips the direction.
        float velocity = transform.localEulerAngles.z * Time.deltaTime;
        if (transform.localEulerAngles.z >= 330) velocity = (transform.localEulerAngles.z - 360) * Time.deltaTime;
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y - velocity * Time.deltaTime * (Speed / 4), transform.localEulerAngles.z);

        transform.position -= new Vector3(0, depthRuder * Time.deltaTime * 0.1f, 0);
        // At the cap the hull is held at 69 and the ruder zeroed. Below it, Vertical input builds
        // the ruder at 5/s within ±10. Bottom contact allows only rising values and top contact
        // only sinking ones.
        if (transform.position.y > 69)
        {
            transform.position = new Vector3(transform.position.x, 69, transform.position.z);
            depthRuder = 0;
        } else {
            depthRuder += Input.GetAxis("Vertical") * Time.deltaTime * 5;
            if (bottomCollision)
            {
                depthRuder = Mathf.Clamp(depthRuder, -10, 0);
            } else if (topCollision)
            {
                depthRuder = Mathf.Clamp(depthRuder, 0, 10);
            } else {
                depthRuder = Mathf.Clamp(depthRuder, -10, 10);
            }
            
        }

        // The nose levels at the cap or when nearly stopped; otherwise it follows depthRuder.
        if (transform.position.y == 69 || Mathf.Abs(Speed) <= 0.25f)
        {
            transform.localEulerAngles = new Vector3(Mathf.LerpAngle(transform.localEulerAngles.x, 0, Time.deltaTime * 5), transform.localEulerAngles.y, transform.localEulerAngles.z);
        } else {
            transform.localEulerAngles = new Vector3(Mathf.LerpAngle(transform.localEulerAngles.x, depthRuder, Time.deltaTime * 5), transform.localEulerAngles.y, transform.localEulerAngles.z);
        }

        sideRuder = transform.localEulerAngles.z;

        // With no life the hull sinks 3 units/s until bottom contact, then the 5 s death timer
        // runs.
        if (life <= 0 && !bottomCollision)
        {
            transform.position -= new Vector3(0, Time.deltaTime * 3, 0);
        } else if (life <= 0 && bottomCollision)
        {
            deathTimer += Time.deltaTime;
            if (deathTimer > 5)
            {
                deathTimer = -1000;
                BackgroundMusic.Play();
                LocalPlayer.SetActive(true);
                LocalPlayer.GetComponent<GetDamage>().GetHit(1000000);
                Invoke("ResetSubmarine", 5);
            }
        }
    }

    public void ResetSubmarine()
    {
        // Zeroes the speed shown by SubmarineUI before hiding its canvas.
        CanvasSubmarine.transform.GetChild(0).GetComponent<SubmarineUI>().ChangeSpeed(0);
        MainCamera.SetActive(true);
        SubmarineCamera.SetActive(false);
        CanvasStandard.SetActive(true);
        CanvasSubmarine.SetActive(false);
        ResetGangway.SetActive(true);
        transform.localPosition = new Vector3(422.5f, 69, 753.5f);
        transform.localEulerAngles = new Vector3(0, -90, 0);
        requestedSpeed = 0;
        Speed = 0;
        life = 10000;
        isBoarded = false;
        deathTimer = 0;
        GetComponent<AudioSource>().pitch = 0;
        GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Called from SubmarineCollider with its ColliderType; a type outside 0..3 sets no flag but
    /// still causes damage.
    /// </summary>
    public void CollisionDetection(int type)
    {
        // The crash sound plays at equal volume anywhere, plays once and is removed after 10 s.
        GameObject crash = Instantiate(SoundEmitter);
        crash.GetComponent<AudioSource>().clip = CrashSounds[Random.RandomRange(0, CrashSounds.Length)];
        crash.GetComponent<AudioSource>().spatialBlend = 0;
        crash.GetComponent<AudioSource>().loop = false;
        crash.GetComponent<AudioSource>().Play();
        Destroy(crash, 10);
        // Damage is |Speed| times an int from 50 to 99, e.g. 500–990 at Speed 10 or -10. It is
        // computed before Speed is zeroed.
        float damage = Mathf.Abs(Speed) * Random.Range(50, 100);
        Speed = 0;
        depthRuder = 0;
        switch (type)
        {
            case 0:
                bottomCollision = true;
                break;
            case 1:
                frontCollision = true;
                break;
            case 2:
                backCollision = true;
                break;
            case 3:
                topCollision = true;
                break;
        }

        GetDamage(damage);
    }

    /// <summary>
    /// Values outside 0..3 change nothing.
    /// </summary>
    public void DecollisionDetection(int type)
    {
        switch (type)
        {
            case 0:
                bottomCollision = false;
                break;
            case 1:
                frontCollision = false;
                break;
            case 2:
                backCollision = false;
                break;
            case 3:
                topCollision = false;
                break;
        }
    }

    /// <summary>
    /// Life is floored at 0; the sinking and reset are handled in Update, not here.
    /// </summary>
    public void GetDamage(float _dmgVal)
    {
        life -= _dmgVal;
        if (life < 0 )
        {
            life = 0;
        }
    }

    public void ToggleMusic()
    {
        if (Music.isPlaying)
        {
            Music.Stop();
            BackgroundMusic.Play();
        } else if (!Music.isPlaying)
        {
            Music.Play();
            BackgroundMusic.Stop();
        }
    }

    /// <summary>
    /// ExitTransform and Gangway must already be assigned by a harbour collider or the start
    /// trigger.
    /// </summary>
    public void Board()
    {
        isBoarded = true;

        Cursor.lockState = CursorLockMode.None;

        CanvasStandard.SetActive(false);
        CanvasSubmarine.SetActive(true);

        MainCamera.SetActive(false);
        SubmarineCamera.SetActive(true);

        Gangway.SetActive(false);

        LocalPlayer.transform.position = ExitTransform.position;
        LocalPlayer.SetActive(false);

        MoonLight.entityInMoonLight = null;
    }

    public void Unboard()
    {
        BackgroundMusic.Play();

        Speed = 0;
        isBoarded = false;

        // Uses the local anchor pose last set by a harbour collider; it is zero if the hull has
        // left every harbour.
        transform.localPosition = AnchorPos;
        transform.localEulerAngles = AnchorEuler;

        CanvasStandard.SetActive(true);
        CanvasSubmarine.SetActive(false);

        MainCamera.SetActive(true);
        SubmarineCamera.SetActive(false);

        Gangway.SetActive(true);

        LocalPlayer.SetActive(true);
        LocalPlayer.transform.position = ExitTransform.position;
    }
}
