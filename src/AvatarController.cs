/*
 * Turns keyboard and mouse input into Animator parameters and a yaw rotation for the avatar on
 * each frame. With both mouse buttons held the avatar runs forward and faces the yaw of the main
 * camera's FlatCamera. With only the right button held it faces that yaw and mouse X drives
 * sideways speed. Otherwise the Horizontal axis turns it at rotationSpeed degrees per second. A
 * forward jump lifts the collider and suspends gravity until ResetCollider runs 0.8 s later.
 */
using UnityEngine;

public class AvatarController : MonoBehaviour
{
    [Header("Parameter")]
    public float rotationSpeed = 1.0f;

    // Flags
    public bool lockController = false;
    public bool lockControllerInputUI = false;
    public bool haunebuMounted = false;

    Animator anim;

	// Use this for initialization
	void Start () {
        anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
        // Checked before the lock flags, so the syringe trigger fires even while movement input is
        // locked.
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            anim.SetTrigger("syringe");
        }

        if (lockController || lockControllerInputUI)
            return;

        float angle = 0;

        if (Input.GetKey(KeyCode.Mouse0) && Input.GetKey(KeyCode.Mouse1))
        {
            // On the frame either button is first pressed, hSpeed is zeroed so no sideways value
            // carries into the forward run.
            if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyDown(KeyCode.Mouse1))
                anim.SetFloat("hSpeed", 0);

            anim.SetFloat("vSpeed", 1);
            // Camera.main must carry a FlatCamera; copying its yaw makes the avatar face where the
            // camera looks.
            transform.eulerAngles = new Vector3(0, Camera.main.GetComponent<FlatCamera>().xDeg, 0);
            angle = 0.0f;
            Cursor.lockState = CursorLockMode.Locked;
        }
        else if (Input.GetMouseButton(1))
        {
            anim.SetFloat("vSpeed", Input.GetAxis("Vertical"));

            transform.eulerAngles = new Vector3(0, Camera.main.GetComponent<FlatCamera>().xDeg, 0);

            anim.SetFloat("hSpeed", Input.GetAxis("Mouse X"));
            angle = 0.0f;
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            anim.SetFloat("vSpeed", Input.GetAxis("Vertical"));
            // Still degrees per second here; scaled at the deltaTime step below, e.g. Horizontal 1
            // and rotationSpeed 1 at 60 fps gives 1/60 degree this frame.
            angle = Input.GetAxis("Horizontal") * rotationSpeed;
            anim.SetFloat("hSpeed", Input.GetAxis("Horizontal"));

            Cursor.lockState = CursorLockMode.None;
        }

        // On the release frame the else branch has just written hSpeed from Horizontal; this
        // overrides it to 0 for that one frame.
        if (Input.GetMouseButtonUp(1))
            anim.SetFloat("hSpeed", 0);

        if (Input.GetKeyDown(KeyCode.Q))
        {
            anim.SetBool("strafeLeft", true);
        }
        else if (Input.GetKeyUp(KeyCode.Q))
        {
            anim.SetBool("strafeLeft", false);
        }

        if (Input.GetKeyDown(KeyCode.E))
        {
            anim.SetBool("strafeRight", true);
        }
        else if (Input.GetKeyUp(KeyCode.E))
        {
            anim.SetBool("strafeRight", false);
        }

        angle *= Time.deltaTime;

        transform.Rotate(0, angle, 0);

        if (Input.GetKeyDown(KeyCode.Space))
        {
            anim.SetTrigger("jump");

            // vSpeed was written earlier this frame, so only a jump while moving forward changes
            // the physics.
            if (anim.GetFloat("vSpeed") > 0)
            {
                GetComponent<Rigidbody>().useGravity = false;
                GetComponent<CapsuleCollider>().center = new Vector3(0, 1.5f, 0);
                // Invoked by name, so ResetCollider must keep that name.
                Invoke("ResetCollider", 0.8f);
            }
        }
        else if (Input.GetKeyUp(KeyCode.Space))
        {
            anim.ResetTrigger("jump");
        }
    }

    /// <summary>
    /// Undoes the forward-jump changes: gravity back on and the collider centre lowered from 1.5 to
    /// 1.
    /// </summary>
    void ResetCollider()
    {
        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<CapsuleCollider>().center = new Vector3(0, 1f, 0);
    }
}
