/*
 * Toggles the FPS display with F12 and writes a smoothed frame rate into it every frame, even
 * while it is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class FpsCounter : MonoBehaviour {

    [Header("UI Elements")]
    public GameObject FPSCounter;
    public Text FPSText;
    private float deltaTime;

	void Start()
    {
        
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F12))
        {
            FPSCounter.SetActive(!FPSCounter.activeSelf);
        }

        // Each frame moves the average 10% toward the latest frame time; an average of 0.02
        // seconds shows 50.
        deltaTime += ((Time.deltaTime) - deltaTime) * 0.1f;
        float fps = (1.0f / deltaTime);
        FPSText.text = Mathf.Ceil(fps).ToString();
    }

}
