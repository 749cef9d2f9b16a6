using UnityEngine;

// Smooth orbit camera controller with camera collisions and mouse zoom.

public class FlatCamera : MonoBehaviour
{
    public bool lockCamera = false;

    public Transform target;
    public float boxTargetOffset;

    public float targetHeight = 1.7f;
    public float distance = 1.0f;
    public float offsetFromWall = 0.1f; 
    public float maxDistance = 20.0f;
    public float minDistance = 0.6f;
    public float speedDistance = 5.0f;

    public float xSpeed = 200.0f;
    public float ySpeed = 200.0f;
    public float yInvert = 1;
    public int yMinLimit = -40;
    public int yMaxLimit = 80;
 
    public int zoomRate = 40;

    public float rotationDampening = 3.0f;
    public float zoomDampening = 5.0f;

    public LayerMask collisionLayers = -1;

    public float xDeg = 0.0f;
    public float yDeg = 0.0f;
    private float currentDistance;
    private float desiredDistance;
    private float correctedDistance;

    void Start() 
    { 
        var angles = transform.eulerAngles;
        // xDeg is the yaw and yDeg the pitch.
        xDeg = angles.y;
        yDeg = angles.x;

        currentDistance = distance;
        desiredDistance = distance;
        correctedDistance = distance;

        // Make the rigid body not change rotation
        if (gameObject.GetComponent<Rigidbody>())
            gameObject.GetComponent<Rigidbody>().freezeRotation = true;
    }
 
    /*
     * Camera logic on LateUpdate to only update after all character movement logic has been handled. 
     */
    void LateUpdate()
    {
        if (lockCamera)
            return;

        // Don't do anything if target is not defined
        if (!target)
            return;

        // The old pitch is kept so the clamped pitch below is eased toward rather than snapped.
        var prevYDeg = yDeg;

        // If either mouse buttons are down, let the mouse govern camera position
        if (GUIUtility.hotControl == 0)
        {
            if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
            {
                // With xSpeed 200, each unit of Mouse X turns 4 degrees.
                xDeg += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
                yDeg -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f * yInvert;
            }

            // otherwise, ease behind the target if any of the directional keys are pressed
            else if ((Input.GetAxis("Vertical") != 0) || (Input.GetAxis("Horizontal") != 0))
            {
                float targetRotationAngle = target.eulerAngles.y;
                float currentRotationAngle = transform.eulerAngles.y;
                // With rotationDampening 3 at 60 fps, yaw closes 5% of the gap to the target
                // heading each frame.
                xDeg = Mathf.LerpAngle(currentRotationAngle, targetRotationAngle, rotationDampening * Time.deltaTime);
            }
        }

        // Scroll like you are "in and out" the game through the lense
        desiredDistance -= (Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime) * zoomRate * Mathf.Abs(desiredDistance) * speedDistance;
        desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);

        yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);

        yDeg = Mathf.LerpAngle(prevYDeg, yDeg, rotationDampening * Time.deltaTime);

        // Set camera rotation
        Quaternion rotation = Quaternion.Euler(yDeg, xDeg, 0);

        // Calculate the desired distance
        correctedDistance = desiredDistance;

        // The offset is the negative height, so subtracting it raises the point by targetHeight.
        var positionOffset = new Vector3(0, -targetHeight, 0);
        // Despite its name, this holds an end point: the desired camera position, scaled by
        // boxTargetOffset.
        var rayDirection = target.position - (rotation * Vector3.forward * boxTargetOffset * desiredDistance + positionOffset);
        
        RaycastHit collisionHit;
        var start = new Vector3(target.position.x, target.position.y, target.position.z) - positionOffset;

        bool isCorrected = false;

        // Check for collision using the true target's desired registration point as set by user
        if (Physics.Linecast(start, rayDirection, out collisionHit, collisionLayers.value))
        {
            // Colliders tagged Weapon never pull the camera in.
            if (collisionHit.collider.tag != "Weapon")
            {
                // Calculate the distance from the original estimated position to the collision location,
                // subtracting out a safety "offset" distance from the object we hit.  The offset will help
                // keep the camera from being right on top of the surface we hit, which usually shows up as
                // the surface geometry getting partially clipped by the camera's front clipping plane.
                correctedDistance = Vector3.Distance(start, collisionHit.point) - offsetFromWall;
                isCorrected = true;
            }
        }

        // For smoothing, lerp distance only if either distance wasn't corrected, or correctedDistance is more than currentDistance
        currentDistance = !isCorrected || correctedDistance > currentDistance ? Mathf.Lerp(currentDistance, correctedDistance, Time.deltaTime * zoomDampening) : correctedDistance;

        // Keep within limits
        currentDistance = Mathf.Clamp(currentDistance, minDistance, maxDistance);

        // Recalculate position based on the new currentDistance 
        rayDirection = target.position - (rotation * Vector3.forward * currentDistance + positionOffset);

        RaycastHit camTargetHit;
        
        // Check again for corrected raycasting position
        if (Physics.Linecast(target.position, rayDirection, out camTargetHit))
        {
            if (camTargetHit.collider.tag != "Weapon")
            {
                rayDirection = camTargetHit.point + camTargetHit.normal * 0.5f;
            }
        }
 
        //Finally Set rotation and position of camera
        transform.rotation = rotation;
        transform.position = rayDirection;
    }
 
    /// <summary>
    /// Unwraps by at most one turn before clamping: 370 becomes 10, then is clamped to the pitch
    /// limits.
    /// </summary>
    private static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
