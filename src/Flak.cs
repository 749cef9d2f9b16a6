/*
 * Runs a mounted gun. A click within 5 units of the local avatar mounts it: the main camera,
 * avatar control and standard canvas go off, the gun camera and its canvas come on, and the cursor
 * locks; Off undoes this. While mounted, Update turns mouse movement into yaw and a clamped
 * animation time, fires on click and reloads on the 1 key, and LateUpdate applies the yaw. Each
 * shot raycasts from the gun camera. Hits on objects tagged Satellit, Plane or Rocket call their
 * GetHit and pay the avatar screws capped at 99, and a reload costs one screw.
 */
using UnityEngine;

public class Flak : MonoBehaviour {

    [Header("Sound")]
    public AudioClip Shot;
    public AudioClip Click;
    public AudioClip Reload;
    public GameObject SoundEmitter;

    [Header("Particles")]
    public GameObject NonHit;
    public GameObject SatilliteHit;

    [Header("Cameras")]
    public GameObject FlakCam;
    public Camera Main;

    [Header("Transforms")]
    public Transform FlakTransform;

	[Header("UI")]
    public GameObject CanvasFlakUI;
    public GameObject CanvasStandardUI;
    public GameObject[] Bullets;

    [Header("Parameter")]
    public float xSensitivity = 1f;
    public float ySensitivity = 0.03333f;
    public int availableBullets = 6;


    private Transform LocalPlayer;
    /// <summary>
    /// currentX is unbounded yaw in degrees; currentY is the time passed to the Flak animation,
    /// kept between Y_ANGLE_MIN and Y_ANGLE_MAX.
    /// </summary>
    private float currentX = 0f;
	private float currentY = 0f;
    /// <summary>
    /// Set in OnMouseDown and cleared after the next Update reads the fire input. Mouse events run
    /// before Update in a frame, so the press that mounts the gun is skipped.
    /// </summary>
    private bool mountClick = false;

    private const float Y_ANGLE_MIN = 0f;
    private const float Y_ANGLE_MAX = 2f;


    void Start()
    {
        
    }

    void Update()
    {
        // Main is taken from Camera.main when unassigned, because OnMouseDown and Off toggle it.
        if (!Main) { Main = Camera.main.GetComponent<Camera>(); }
        if (!LocalPlayer) { 
            GameObject temp = GameObject.FindWithTag("LocalAvatar");
            // Without an avatar nothing else runs this frame, and OnMouseDown needs LocalPlayer
            // for its distance check.
            if (!temp) { return; }
            LocalPlayer = temp.transform;
        }


        // All input below counts only while the gun camera is active, which is the mounted state.
        if (!FlakCam.activeSelf) { return; }
        if (Input.GetKeyDown(KeyCode.Escape)) { Off(); }
        // The click that mounts the gun is not a shot.
        if (Input.GetMouseButtonDown(0) && !mountClick) { Fire(); }
        mountClick = false;
        if (Input.GetKeyDown(KeyCode.Alpha1)) { ReloadGun(); }

		currentX += xSensitivity * Input.GetAxis("Mouse X");
        currentY += ySensitivity * Input.GetAxis("Mouse Y");
        currentY = Mathf.Clamp(currentY, Y_ANGLE_MIN, Y_ANGLE_MAX);

        // Playing at a given normalized time scrubs the animation to the elevation instead of
        // running it.
        GetComponent<Animator>().Play("Flak", -1, currentY);
    }

    /// <summary>
    /// Yaw is applied after Update has added this frame's mouse input.
    /// </summary>
    void LateUpdate()
    {
        FlakTransform.rotation = Quaternion.Euler(0f, currentX, 0f);
    }

    void OnMouseDown()
    {
        // Clicks from farther than 5 units are ignored.
        if (Vector3.Distance(LocalPlayer.position, transform.position) > 5f) { return; }
        mountClick = true;
        Main.enabled = false;
        FlakCam.SetActive(true);

        CanvasFlakUI.SetActive(true);
        CanvasStandardUI.SetActive(false);

		// Each mount starts from zero yaw and elevation.
		currentX = 0;
		currentY = 0;

        LocalPlayer.GetComponent<AvatarController>().enabled = false;
        // vSpeed is zeroed because the disabled controller no longer updates it.
        LocalPlayer.GetComponent<Animator>().SetFloat("vSpeed", 0f);
        Cursor.lockState = CursorLockMode.Locked;

        HandleBullets();
    }

    public void Off()
    {
        Main.enabled = true;
        FlakCam.SetActive(false);

        CanvasFlakUI.SetActive(false);
        CanvasStandardUI.SetActive(true);

        LocalPlayer.GetComponent<AvatarController>().enabled = true;
        Cursor.lockState = CursorLockMode.None;
    }

    void Fire()
    {
        AudioClip clip = Shot;
        // An empty magazine plays the click sound and then returns before any raycast.
        if (availableBullets == 0) { clip = Click; }

        GameObject temp = Instantiate(SoundEmitter, transform);
        temp.GetComponent<AudioSource>().clip = clip;
        temp.GetComponent<AudioSource>().Play();
        Destroy(temp, 4f);

        if (availableBullets == 0) { return; }

        availableBullets--;
        HandleBullets();

        RaycastHit hit;

        // The ray starts at the gun camera and has no length limit.
        if (Physics.Raycast(FlakCam.transform.position, FlakCam.transform.forward, out hit, Mathf.Infinity))
        {
            if (hit.collider.tag == "Satellit")
            {
                GameObject tempParticle = Instantiate(
                    SatilliteHit,
                    hit.transform);
                // The particle is spawned under the hit object to take its position, then detached
                // so later scaling or hiding of that object does not affect it.
                tempParticle.transform.parent = null;
                Destroy(tempParticle, 10f);
                
                // The tagged collider is a child; the Satellit component sits on its parent.
                hit.collider.transform.parent.GetComponent<Satellit>().GetHit();
                // Only a count below 99 gains one, so 99 is the cap.
                if (LocalPlayer.GetComponent<AvatarInformation>().screws < 99) {
                    LocalPlayer.GetComponent<AvatarInformation>().screws += 1;
                }
            }
            else if(hit.collider.tag == "Plane")
            {
                GameObject tempParticle = Instantiate(
                    SatilliteHit,
                    hit.transform);
                tempParticle.transform.parent = null;
                Destroy(tempParticle, 10f);

                hit.collider.GetComponent<Plane>().GetHit();
                if (LocalPlayer.GetComponent<AvatarInformation>().screws < 99) {
                    LocalPlayer.GetComponent<AvatarInformation>().screws += 1;
                }
            }
            else if (hit.collider.tag == "Rocket")
            {
                GameObject tempParticle = Instantiate(
                    SatilliteHit,
                    hit.transform);
                tempParticle.transform.parent = null;
                Destroy(tempParticle, 10f);

                hit.collider.GetComponent<Rocket>().GetHit();
                // Rockets pay two: 97 becomes 99, and 98 or 99 is set to 99.
                if (LocalPlayer.GetComponent<AvatarInformation>().screws < 98) {
                    LocalPlayer.GetComponent<AvatarInformation>().screws += 2;
                } else {
                    LocalPlayer.GetComponent<AvatarInformation>().screws = 99;
                }
            }
            else
            {
                // Any other hit spawns the NonHit particle for one second.
                GameObject tempParticle = Instantiate(
                    NonHit,
                    hit.transform);
                tempParticle.transform.parent = null;
                Destroy(tempParticle, 1f);
            }
        }
    }

    void HandleBullets()
    {
        // Shows one icon per loaded round; with 4 rounds, Bullets[0] to Bullets[3] are on and
        // Bullets[4] and Bullets[5] are off.
        for (int i = 0; i < 6; i++)
        {
            if (i <= availableBullets - 1)
            {
                Bullets[i].SetActive(true);
            }
            else
            {
                Bullets[i].SetActive(false);
            }
        }
    }

    public void ReloadGun()
    {
        // A reload needs at least one screw and an empty magazine, and it refills all 6 rounds.
        if (LocalPlayer.GetComponent<AvatarInformation>().screws == 0) { return; }
        if (availableBullets > 0) { return; }

        LocalPlayer.GetComponent<AvatarInformation>().screws -= 1;

        availableBullets = 6;
        HandleBullets();

        GameObject temp = Instantiate(SoundEmitter, transform);
        temp.GetComponent<AudioSource>().clip = Reload;
        temp.GetComponent<AudioSource>().Play();
        Destroy(temp, 4f);
    }
}
