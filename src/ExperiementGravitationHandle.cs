/*
 * Drives a gravity demonstration. While the handle is held, horizontal mouse movement moves a
 * value between 0 and 1. That value scrubs the Handle animation, sets the audio volume, and scales
 * a sphere whose radius runs up to 6371. From that radius the code computes the sphere's volume
 * and mass, shows the mass, and tilts the Senkblei transform by the angle between the computed
 * pull and 9.82. The local avatar's life decides which information sign shows and whether the tilt
 * is applied, with the split at 50.
 */
using UnityEngine;
using System.Globalization;

public class ExperiementGravitationHandle : MonoBehaviour {

	[Header("Animator")]
	public Animator Anim;

	[Header("Objects")]
	public Transform MassSphere;
	public Transform Senkblei;
	public TextMesh MassText;

	[Header("AudioSource")]
	public AudioSource audio;

	[Header("Information Signs")]
	public GameObject Gravitation;
	public GameObject Dichte;

	[Header("Parameter")]
	public float xSensitivity = 0.03333f;
	public bool isActive = false;
	public float currentX = 0f;

	private GameObject LocalPlayer;

	void Start()
    {
        
    }

	void Update()
    {
        // Until an object tagged LocalAvatar exists, each frame only retries the search.
        if (!LocalPlayer)
        {
            LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
            return;
        }

        float life = LocalPlayer.GetComponent<AvatarInformation>().life;

        if (life <= 50f)
        {
            Gravitation.SetActive(true);
            Dichte.SetActive(false);
        } else {
            Gravitation.SetActive(false);
            Dichte.SetActive(true);
        }

        if (!isActive) { return; }

        // The clamp keeps the value a valid normalized time for Anim.Play.
        currentX += xSensitivity * Input.GetAxis("Mouse X");
        currentX = Mathf.Clamp(currentX, 0f, 1f);
        Anim.Play("Handle", -1, currentX);

        audio.volume = currentX;

        // At currentX 0.5, current is 3185.5 and the sphere scale 0.014 × 3185.5 ≈ 44.6.
        float current = currentX * 6371f;
        
        float massSphereSize = 0.014f * current;
        MassSphere.localScale = new Vector3(massSphereSize, massSphereSize, massSphereSize);

        // 4.1887903 is 4π/3, so this is the volume of a sphere of radius current, divided by 1000.
        double volume = 4.1887903f * Mathf.Pow(current, 3) / 1000f;
        double mass = volume * 5510000000000;

        // N0 drops decimals and groups digits with the fr-FR culture's separator.
        MassText.text = mass.ToString("N0", CultureInfo.CreateSpecificCulture("fr-FR"));

        // g = G·m/r²; with the handle at 0 there is no sphere and no pull.
        double g = current == 0 ? 0 : 0.00000000000006674 * mass / Mathf.Pow(current, 2);
        float returnAngle = 0f;

        if (life <= 50f)
        {
            // 57.2957795 converts radians to degrees; a g equal to 9.82 tilts the line by 45
            // degrees.
            returnAngle = 57.2957795f * (Mathf.Atan2((float) g, 9.82f));
        }

        Senkblei.localEulerAngles = new Vector3(0f, 0f, returnAngle);
    }

    /// <summary>
    /// Dragging runs only while the mouse is held on this object; the FlatCamera stays locked until
    /// OnMouseUp releases both.
    /// </summary>
    void OnMouseDown()
    {
        isActive = true;
        Camera.main.GetComponent<FlatCamera>().lockCamera = true;
    }

    void OnMouseUp()
    {
        isActive = false;
        Camera.main.GetComponent<FlatCamera>().lockCamera = false;
    }

}
