using UnityEngine;

/// <summary>
/// Telescope station: clicking it within 5 units swaps the main camera for P900Cam, shows the
/// telescope canvas and freezes the avatar until Off runs.
/// </summary>
public class P900 : MonoBehaviour {
    private const float Y_ANGLE_MIN = -60.0f;
    private const float Y_ANGLE_MAX = 30.0f;

    [Header("Cameras")]
    public GameObject P900Cam;
    public Camera Main;
    public LayerMask Normal;
    public LayerMask Wahrheit;

    [Header("Transforms")]
    public Transform TeleskopTransfrom;

    [Header("UI")]
    public GameObject CanvasTeleskop;
    public GameObject CanvasStandardUI;

    Transform LocalPlayer;

    private float currentX, currentY;

    [Header("Culling Masks")]
    public bool normalCulling = true;

    // Start is called before the first frame update
    void Start() {
        // 'Normal Cam' is default
        P900Cam.GetComponent<Camera>().cullingMask = Normal;
    }

    // Update is called once per frame
    void Update() {
        // load LocalPlayer
        if (!LocalPlayer) {
            GameObject temp = GameObject.FindWithTag("LocalAvatar");
            if (!temp) return;
            LocalPlayer = temp.transform;
        } // end if

        // if P900_Cam isn't active return
        if (!P900Cam.activeSelf) return;
        
        // change culling mask
        if (Input.GetKeyDown(KeyCode.Alpha1)) ChangeCulling();
        else if (Input.GetKeyDown(KeyCode.Escape)) Off();

        // zoom interface
        if (Input.GetAxis("Mouse ScrollWheel") < 0) {
            // Scrolling down narrows the view by 2 degrees per step, down to a floor of 1;
            // scrolling up widens it by 2 per step, up to 110.
            if (P900Cam.GetComponent<Camera>().fieldOfView >= 3.0f) P900Cam.GetComponent<Camera>().fieldOfView -= 2.0f;
            else P900Cam.GetComponent<Camera>().fieldOfView = 1.0f;
        } else if (Input.GetAxis("Mouse ScrollWheel") > 0) {
            if (P900Cam.GetComponent<Camera>().fieldOfView <= 108.0f) P900Cam.GetComponent<Camera>().fieldOfView += 2.0f;
            else P900Cam.GetComponent<Camera>().fieldOfView = 110.0f;
        } // if-else

        // get speed factor for movement
        var movementFactor = 0.041f * P900Cam.GetComponent<Camera>().fieldOfView + 0.459f;

        // movement
        currentX += movementFactor * Input.GetAxis("Mouse X");
        // Look speed grows with field of view, 0.041 * fov + 0.459: 0.5 at 1 degree, about 2.9 at
        // 60, so a zoomed-in view moves slower. Mouse Y is subtracted so moving the mouse up tilts
        // the view up.
        currentY -= movementFactor * Input.GetAxis("Mouse Y");
        // Pitch stays between 60 degrees up and 30 degrees down.
        currentY = Mathf.Clamp(currentY, Y_ANGLE_MIN, Y_ANGLE_MAX);
    } // end func

    void LateUpdate() {
        // This object takes pitch and yaw, while the telescope body only turns around the vertical
        // axis.
        transform.rotation = Quaternion.Euler(currentY, currentX, 0);
        TeleskopTransfrom.rotation = Quaternion.Euler(0, currentX, 0);
    } // end func

    /// <summary>
    /// LocalPlayer is only set by Update, so a click before the avatar exists throws here.
    /// </summary>
    void OnMouseDown() {
        // check if Player is close enough
        if (Vector3.Distance(LocalPlayer.position, transform.position) > 5.0f) return;

        // activate teleskop interface
        Main.enabled = false;
        P900Cam.SetActive(true);

        // change Canvas
        CanvasTeleskop.SetActive(true);
        CanvasStandardUI.SetActive(false);

        // set values
        currentX = 0;
        currentY = 0;

        // tell the player what the hell happens now
        LocalPlayer.GetComponent<AvatarController>().enabled = false;
        // vSpeed is zeroed so the walk animation stops while the controller is disabled.
        LocalPlayer.GetComponent<Animator>().SetFloat("vSpeed", 0.0f);
    }

    public void Off() {
        // deactivate teleskop interface
        Main.enabled = true;
        P900Cam.SetActive(false);

        // change Canvas
        CanvasTeleskop.SetActive(false);
        CanvasStandardUI.SetActive(true);

        // tell the player that he is free
        LocalPlayer.GetComponent<AvatarController>().enabled = true;
    } // end func

    public void ChangeCulling() {
        // sets the culling mask for the teleskop camera to 'wahrheit' or 'normal'
        if (normalCulling) P900Cam.GetComponent<Camera>().cullingMask = Wahrheit;
        else P900Cam.GetComponent<Camera>().cullingMask = Normal;
        // The flag records which mask is now in use, so the next call switches to the other one.
        normalCulling = !normalCulling;
    } // end func
} // end class
