/*
 * Holds the avatar's stats and current weapon. Update refills schwurbel by one point every 0.75 s
 * while it is below 100. LoadWeapon swaps the model under RightHand, sets the Animator layer
 * weight from the WeaponBase tables indexed by weaponID, and tells the main menu UI.
 */
using UnityEngine;

public class AvatarInformation : MonoBehaviour {

    [Header("Avatar Data")]
    public string AvatarName = string.Empty;
    public float life = 100;
    public float schwurbel = 100;
    public GameObject CameraTargetingPostion;
    public int dynamit;
    public int glauboli;
    public AudioClip[] geschwurbel;
    public int screws;
    public int weaponID;
    public bool Generator;
    public GameObject RightHand;
    public GameObject WeaponClone;
    float schwurbelTimer;
    GameObject MainMenu;

    void OnEnable()
    {
        // weaponID must be a valid index into both WeaponBase arrays.
        GetComponent<Animator>().SetLayerWeight(WeaponBase.weaponLayerID[weaponID], WeaponBase.weaponLayerWeight[weaponID]);
    }

    void Update ()
    {
        if (schwurbel < 100)
        {
            // The frame that adds a point does not add deltaTime; at 60 fps that is about one
            // point per 46 frames.
            if (schwurbelTimer >= 0.75f)
            {
                schwurbel += 1;
                schwurbelTimer = 0;
            }
            else
            {
                schwurbelTimer += Time.deltaTime;
            }
        }
	}

    public void LoadWeapon(int _weaponID)
    {
        if (WeaponClone)
            Destroy(WeaponClone);

        // GameObject.Find only returns active objects, so PanelMain must be active when a weapon
        // is loaded.
        MainMenu = GameObject.Find("PanelMain");
        weaponID = _weaponID;

        // ID 0 spawns no model, but its layer weight is still applied.
        if (weaponID != 0)
        {
            WeaponClone = Instantiate(Resources.Load(WeaponBase.modelPath[weaponID]) as GameObject, RightHand.transform);
        }

        GetComponent<Animator>().SetLayerWeight(WeaponBase.weaponLayerID[weaponID], WeaponBase.weaponLayerWeight[weaponID]);

        MainMenu.GetComponent<MainMenuUI>().SpawnWeapon(weaponID);
    }
}
