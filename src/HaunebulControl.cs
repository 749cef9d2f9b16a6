/*
 * Flies a boardable craft. Clicking it within 8 units hides the local avatar, parents it to the
 * craft and swaps to the craft's canvas and camera. Each boarded Update then turns Q/E and the
 * vertical and horizontal axes into speed, height, pitch and roll. Hard collisions cost life and
 * spawn crash sound and effects. Once life reaches 0, GetDamage destroys the craft and schedules
 * TeleportBack to restore it and respawn the player. ExitHaunebul reverses boarding only when the
 * craft is stopped, isLanded is true and the "einfahren" bool is false.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class HaunebulControl : MonoBehaviour
{
    [Header("Parameter")]
    public float Speed;
    public float life = 10000;
    public bool isBoarded;
    public bool isLanded = true;
    /// <summary>
    /// Pitch and roll in degrees; each boarded Update writes the rotation back from these two
    /// values.
    /// </summary>
    public float xRot;
    public float zRot;
    public Animator LandingGear;
    public Transform ExitPosition;

    [Header("Particles")]
    public GameObject ExplosionPrefab;
    public GameObject CrashPrefab;

    [Header("Canvases")]
    public GameObject CanvasStandard;
    public GameObject CanvasHaunebu;

    [Header("Cameras")]
    public GameObject MainCamera;
    public GameObject HaunebuCamera;

    [Header("Audio")]
    public GameObject SoundEmitter;
    public AudioClip[] CrashClips;

    [Header("Moon")]
    public SepticMoonLight MoonLight;

    /// <summary>
    /// Captured in Start, before any flight, so TeleportBack can restore the first pose and size.
    /// </summary>
    private Vector3 startPosition;
    private Vector3 startScale;
    /// <summary>
    /// Null until Update finds the object tagged LocalAvatar; OnMouseDown, GetDamage, TeleportBack
    /// and ExitHaunebul all read it.
    /// </summary>
    private GameObject LocalPlayer;

    // Start is called before the first frame update
    void Start()
    {
        startPosition = transform.position;
        startScale = transform.localScale;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Impacts under 5 units/s and any contact while unboarded are ignored.
        if (collision.relativeVelocity.magnitude < 5 || !isBoarded) return;

        // Impact speed comes straight off life, e.g. a 20 units/s hit costs 20; only GetDamage
        // starts the destruction sequence.
        life -= collision.relativeVelocity.magnitude;

        // The crash sound is a child emitter with a random clip, spatialBlend 0 so it is heard at
        // equal volume anywhere, removed after 2 s.
        GameObject go = Instantiate(SoundEmitter, transform);
        go.GetComponent<AudioSource>().clip = CrashClips[Random.Range(0, CrashClips.Length)];
        go.GetComponent<AudioSource>().spatialBlend = 0;
        go.GetComponent<AudioSource>().Play();
        Destroy(go, 2);

        foreach (ContactPoint contact in collision.contacts)
        {
            GameObject crash = Instantiate(CrashPrefab);
            crash.transform.position = contact.point;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The tag search runs each frame until the avatar exists; that frame returns early.
        if (LocalPlayer == null)
        {
            LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
            return;
        }

        if (!isBoarded) return;

        if (Input.GetKey(KeyCode.Q))
        {
            Speed += Time.deltaTime * 20;
        }
        if (Input.GetKey(KeyCode.E))
        {
            Speed -= Time.deltaTime * 20;
        }
        float maxSpeed = 60;
        
        // With "einfahren" false the cap is 30, otherwise 60; e.g. Speed 45 drops to 30 once the
        // bool turns false.
        if (!LandingGear.GetBool("einfahren")) maxSpeed = 30;

        Speed = Mathf.Clamp(Speed, 0, maxSpeed);

        // Lifts the freeze that GetDamage sets, on every boarded frame.
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

        transform.position += transform.forward * Time.deltaTime * Speed;

        float yAxe = transform.position.y;
        // The target height is y shifted by -Vertical at 45 units/s and clamped to 75..750; Lerp
        // then moves from that target back toward the current y by dt*20. E.g. y 100, Vertical 1,
        // dt 1/60: target 99.25, t 0.33, new y 99.5. At dt 0.05 or more t reaches 1 and y stays
        // put.
        float upDown = -Input.GetAxis("Vertical") * Time.deltaTime * 45;
        yAxe = Mathf.Lerp(Mathf.Clamp(yAxe + upDown, 75, 750), yAxe, Time.deltaTime * 20);

        transform.position = new Vector3(transform.position.x, yAxe, transform.position.z);

        if (Input.GetAxis("Horizontal") != 0)
        {
            // Roll builds at 90°/s against the horizontal axis, eases back to 0 without input and
            // stays within ±45.
            zRot -= Input.GetAxis("Horizontal") * Time.deltaTime * 90;
        } else
        {
            zRot = Mathf.LerpAngle(zRot, 0, Time.deltaTime * 2);
        }
        zRot = Mathf.Clamp(zRot, -45, 45);

        // Checked before this frame's Rotate: stopped with pitch within 1° of level counts as
        // grounded, which forces pitch to 0 below.
        bool haunebuOnGround = false;
        if (Speed == 0)
        {
            // eulerAngles.x lies in 0..360, so the pitch is taken as its signed difference from
            // 0: a slight nose-down pitch such as 359.5 counts as level too.
            if (Mathf.Abs(Mathf.DeltaAngle(0, transform.eulerAngles.x)) < 1) haunebuOnGround = true;
        }

        // Axis input applied in degrees per frame; its roll part is overwritten by zRot when the
        // angles are written back.
        transform.Rotate(Input.GetAxis("Vertical") - Mathf.Abs(Input.GetAxis("Horizontal")), Input.GetAxis("Horizontal"), -Input.GetAxis("Horizontal"));

        xRot = transform.eulerAngles.x;
        if (Speed == 0)
        {
            xRot = Mathf.LerpAngle(transform.eulerAngles.x, 0, Time.deltaTime * 2);
        }

        if (haunebuOnGround) xRot = 0;

        // Maps 0..360 to signed degrees before clamping, e.g. 350 gives -10, 300 gives -60 and
        // then -40.
        xRot = (xRot > 180) ? xRot - 360 : xRot;
        xRot = Mathf.Clamp(xRot, -40, 40);

        transform.eulerAngles = new Vector3(xRot, transform.eulerAngles.y, zRot);
        
    }

    void OnMouseDown()
    {
        if (Vector3.Distance(LocalPlayer.transform.position, transform.position) > 8) return;

        isBoarded = true;

        LocalPlayer.transform.parent = transform;
        LocalPlayer.GetComponent<AvatarController>().haunebuMounted = true;
        LocalPlayer.SetActive(false);

        CanvasStandard.SetActive(false);
        CanvasHaunebu.SetActive(true);

        MainCamera.SetActive(false);
        HaunebuCamera.SetActive(true);

        MoonLight.entityInMoonLight = null;
    }

    public void GetDamage(float _dmgVal)
    {
        life -= _dmgVal;
        // At 0 or below the explosion is left in place, the craft UI is hidden, the body is frozen
        // and kinematic, the avatar is shown and hit for 10000, and the craft is unboarded and
        // scaled to zero.
        if (life <= 0)
        {
            GameObject crash = Instantiate(ExplosionPrefab, transform);
            // Spawned at the craft, then unparented so the effect stays in place; it is removed
            // after 10 s.
            crash.transform.parent = null;
            Destroy(crash, 10);
            CanvasHaunebu.GetComponent<HaunebuUI>().temp = 100;
            CanvasHaunebu.SetActive(false);
            Speed = 0;
            GetComponent<Rigidbody>().isKinematic = true;
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
            LocalPlayer.SetActive(true);
            LocalPlayer.GetComponent<GetDamage>().GetHit(10000);
            isBoarded = false;
            transform.localScale = Vector3.zero;

            // Invoke finds TeleportBack by its name string, so renaming that method stops the
            // respawn.
            Invoke("TeleportBack", 5);
            
        }
    }

    void TeleportBack()
    {
        transform.position = startPosition;
        transform.localScale = startScale;
        transform.eulerAngles = Vector3.zero;
        // Undoes the kinematic body set on destruction, so crashes register again.
        GetComponent<Rigidbody>().isKinematic = false;
        LocalPlayer.GetComponent<AvatarController>().haunebuMounted = false;
        // The avatar is zeroed under RespawnPoint, then reparented to SpawnPoint; assigning parent
        // keeps world position, so it stays at RespawnPoint.
        LocalPlayer.transform.parent = GameObject.Find("GameManager").GetComponent<GameManager>().RespawnPoint.transform;
        LocalPlayer.transform.localPosition = Vector3.zero;
        LocalPlayer.transform.localEulerAngles = Vector3.zero;
        LocalPlayer.transform.parent = GameObject.Find("GameManager").GetComponent<GameManager>().SpawnPoint.transform;

        CanvasStandard.SetActive(true);
        MainCamera.SetActive(true);

        HaunebuCamera.SetActive(false);

        life = 10000;
        // Setting the gear bool to false also returns the Update speed cap to 30.
        if (LandingGear.GetBool("einfahren")) LandingGear.SetBool("einfahren", false);
    }

    public void ExitHaunebul()
    {
        // Nothing happens unless Speed is exactly 0, isLanded is true and "einfahren" is false.
        if (Speed != 0 || !isLanded || LandingGear.GetBool("einfahren")) return;

        isBoarded = false;

        LocalPlayer.SetActive(true);
        LocalPlayer.GetComponent<AvatarController>().haunebuMounted = false;
        LocalPlayer.transform.parent = GameObject.Find("GameManager").GetComponent<GameManager>().SpawnPoint.transform;
        // Position is set after reparenting, so the avatar ends at ExitPosition whatever
        // SpawnPoint's transform is.
        LocalPlayer.transform.position = ExitPosition.position;

        CanvasHaunebu.SetActive(false);
        CanvasStandard.SetActive(true);

        MainCamera.SetActive(true);

        HaunebuCamera.SetActive(false);
    }
}
