/*
 * Third-person orbit camera: Update turns input into yaw currentX, pitch currentY and distance,
 * and LateUpdate places the camera on that orbit around lookAt. While the avatar moves, the camera
 * follows its yaw unless the right button steers. Pressing forward turns the avatar to the
 * camera's yaw. Obstacles between lookAt and the camera pull it in front of them.
 */
using UnityEngine;

public class FlatlanderCamera : MonoBehaviour
{
    /// <summary>
    /// Pitch limits in degrees for currentY.
    /// </summary>
    const float Y_ANGLE_MIN = -30.0f;
    const float Y_ANGLE_MAX = 50.0f; 

    [Header("Parameter")]
    public Transform lookAt;
    public Transform camTransform;
    public Vector2 mousePosition;
    public float smoothness = 1;

    Camera cam;
    float currentX = 0.0f;
    float currentY = 0.0f;
    /// <summary>
    /// Scrolling moves it in steps of 0.2 between roughly 0.6 and 10.
    /// </summary>
    float distance = 3.0f;
    GameObject LocalPlayer;

    void Start()
    {
        camTransform = transform;
        cam = Camera.main;
    }

    void Update()
    {
        // Update waits for the avatar, but LateUpdate still runs and needs lookAt set.
        if (!LocalPlayer)
        {
            LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
            return;
        }

        if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            if (distance < 10)
                distance += 0.2f;
        }
        else if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            if (distance > 0.6f)
                distance -= 0.2f;
        }

        // The cursor stays locked while the right button is held and is freed on its release.
        if (Input.GetKeyDown(KeyCode.Mouse1))
        {
            Cursor.lockState = CursorLockMode.Locked;
        }
        else if (Input.GetKeyUp(KeyCode.Mouse1))
            Cursor.lockState = CursorLockMode.None;

        // The rest of Update is skipped on that frame, so the mouse does not move the camera then.
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            LocalPlayer.transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);

            currentX = LocalPlayer.transform.eulerAngles.y;
            return;
        }

        // A non-zero vSpeed means the avatar is moving.
        if (LocalPlayer.GetComponent<Animator>().GetFloat("vSpeed") != 0)
        {
            if (Input.GetKey(KeyCode.Mouse1))
            {
                // Right button alone orbits with mouse X; both buttons pin the yaw to the avatar.
                if (!Input.GetKey(KeyCode.Mouse0))
                    currentX += (5f * Input.GetAxis("Mouse X"));
                else
                    currentX = LocalPlayer.transform.eulerAngles.y;

                currentY += (5f * Input.GetAxis("Mouse Y"));
            }
            else
            {
                currentX = LocalPlayer.transform.eulerAngles.y;
            }

            currentY = Mathf.Clamp(currentY, Y_ANGLE_MIN, Y_ANGLE_MAX);

            return;
        }

        // While standing still, only a right-button drag moves the camera; otherwise it keeps its
        // angle.
        if (!Input.GetKey(KeyCode.Mouse1))
            return;

        currentX += (5f * Input.GetAxis("Mouse X"));
        currentY += (5f * Input.GetAxis("Mouse Y"));
        currentY = Mathf.Clamp(currentY, Y_ANGLE_MIN, Y_ANGLE_MAX);
    }

    void LateUpdate()
    {
        Vector3 dir = new Vector3(0, 0, -distance);
        Quaternion rotation = Quaternion.Euler(currentY, currentX, 0);
        Vector3 camToPos = lookAt.position + rotation * dir;

        RaycastHit hit;

        // Tested against all layers; on a hit the camera sits half a unit off the surface along
        // its normal.
        if (Physics.Linecast(lookAt.position, camToPos, out hit))
        {
            camToPos = hit.point + hit.normal * 0.5f;
        }

        // At 60 fps the camera closes about 8% of the gap per frame.
        camTransform.position = Vector3.Lerp(camTransform.position, camToPos, Time.deltaTime * 5);
        camTransform.LookAt(lookAt.position);
    }
}
