using UnityEngine;

/// <summary>
/// Turns the text to match the main camera's rotation and fades it with distance from that camera.
/// </summary>
public class TextToCam : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        if (!Camera.main) return;
        
        // get local angles
        transform.eulerAngles = Camera.main.transform.eulerAngles;

        // get text color
        Color textColor = GetComponent<TextMesh>().color;

        // get distance to Camera
        float distance = Vector3.Distance(transform.position, Camera.main.transform.position);

        // calculate color alpha
        float alpha = -0.1f * distance + 2.5f;
        // alpha = 2.5 - 0.1 * distance, clamped: fully opaque up to 15 units, gone beyond 25, 0.5
        // at 20.
        if (alpha < 0.0f) alpha = 0.0f;
        else if (alpha > 1.0f) alpha = 1.0f;

        // apply alpha
        GetComponent<MeshRenderer>().material.color = new Color(textColor.r, textColor.g, textColor.b, alpha);
    }
}
