/*
 * Mirrors the local avatar's AvatarInformation on the HUD each frame: two mask sliders, the
 * glauboli and dynamite counts, and a generator icon. Keys 1 to 5 map to MenuButtonClick, which
 * buttons can also call. The actions are a standard attack, a weapon attack picked by weaponID,
 * placing a generator on the navmesh, dropping dynamite and using health. SpawnWeapon and
 * RemoveWeapon handle the weapon slot. LocalPlayer is found by the "LocalAvatar" tag, and the
 * other methods use it once set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class MainMenuUI : MonoBehaviour
{
    [Header("UI Elements")]
    public GameObject Ueberzeugung;
    public GameObject Geschwurbel;
    public Text GlauboliAmmount;
    public Text DynamitAmmount;
    public Image ImgGenerator;

    [Header("Waffenhand")]
    public Image ImageWeapon;
    public GameObject ButtonRemove;
    public AudioClip WhooshClip;

    [Header("Generator")]
    public GameObject Generator;

    [Header("SoundEmitter")]
    public GameObject SoundEmitter;

    [Header("Instance Objects")]
    public GameObject Dynamite;

    private GameObject LocalPlayer;

    void Start()
    {

    }

    void Update()
    {
        if(!LocalPlayer)
        {
            // Until the avatar exists, the HUD and hotkeys are skipped, and the frame that finds
            // it also returns.
            LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
            return;
        }

        float life = LocalPlayer.GetComponent<AvatarInformation>().life;
        // Life from 0 to 100 maps to 30 to 100 on the slider, so life 50 gives 65. The slider
        // clamps anything outside its range.
        Ueberzeugung.GetComponent<MaskSliderUI>().value = (0.7f * life) + 30;

        float schwurbel = LocalPlayer.GetComponent<AvatarInformation>().schwurbel;
        // With the slider's default maxValue of 100, a schwurbel of 95 gives about 100.
        Geschwurbel.GetComponent<MaskSliderUI>().value = 1.053f * schwurbel;

        int glauboli = LocalPlayer.GetComponent<AvatarInformation>().glauboli;
        GlauboliAmmount.text = glauboli.ToString();


        int dynamit = LocalPlayer.GetComponent<AvatarInformation>().dynamit;
        DynamitAmmount.text = dynamit.ToString();


        if (LocalPlayer.GetComponent<AvatarInformation>().Generator) ImgGenerator.gameObject.SetActive(true);
        else ImgGenerator.gameObject.SetActive(false);


        if (Input.GetKeyDown(KeyCode.Alpha1)) MenuButtonClick(1);
        if (Input.GetKeyDown(KeyCode.Alpha2)) MenuButtonClick(2);
        if (Input.GetKeyDown(KeyCode.Alpha3)) MenuButtonClick(3);
        if (Input.GetKeyDown(KeyCode.Alpha4)) MenuButtonClick(4);
        if (Input.GetKeyDown(KeyCode.Alpha5)) MenuButtonClick(5);
    }

    public void MenuButtonClick(int actionID)
    {
        if (actionID == 1)
        {
            LocalPlayer.GetComponent<AvatarInteraction>().StandardAttack();
        } 
        else if (actionID == 2)
        {
            // Weapon IDs 1, 2 and 3 each pick an attack that gets the whoosh clip and sound
            // emitter; any other ID does nothing.
            if (LocalPlayer.GetComponent<AvatarInformation>().weaponID == 1) LocalPlayer.GetComponent<AvatarInteraction>().WeaponAttack(WhooshClip, SoundEmitter);
            else if (LocalPlayer.GetComponent<AvatarInformation>().weaponID == 2) LocalPlayer.GetComponent<AvatarInteraction>().DiscusAttack(WhooshClip, SoundEmitter);
            else if (LocalPlayer.GetComponent<AvatarInformation>().weaponID == 3) LocalPlayer.GetComponent<AvatarInteraction>().SyringeAttack(WhooshClip, SoundEmitter);
        }
        else if (actionID == 3)
        {
            HandleGenerator();
        }
        else if (actionID == 4)
        {
            SpawnDynamite();
        }
        else if (actionID == 5)
        {
            LocalPlayer.GetComponent<AvatarInteraction>().UseHealth();
        }
    }

    private void SpawnDynamite()
    {
        // Dynamite cannot be dropped while dead or with none left, and the count is spent before
        // the spawn.
        if (LocalPlayer.GetComponent<AvatarInformation>().life <= 0) return;
        if (LocalPlayer.GetComponent<AvatarInformation>().dynamit == 0) return;

        LocalPlayer.GetComponent<AvatarInformation>().dynamit--;
        // It is spawned as a child of the player to take its position and rotation, then detached
        // so it stays in place.
        GameObject dyna = Instantiate(Dynamite, LocalPlayer.transform);
        dyna.transform.parent = null;
    }

    public void SpawnWeapon(int _weaponID)
    {
        ButtonRemove.SetActive(true);

        // ID 0 hides the remove button, but its sprite path is still loaded from
        // WeaponBase.spritePath.
        if (_weaponID == 0) ButtonRemove.SetActive(false);

        ImageWeapon.sprite = Resources.Load<Sprite>(WeaponBase.spritePath[_weaponID]);
    }

    public void RemoveWeapon()
    {
        // This loads weapon ID 0, the same ID that SpawnWeapon treats as an empty slot.
        LocalPlayer.GetComponent<AvatarInformation>().LoadWeapon(0);
    }

    private void HandleGenerator()
    {
        if (!LocalPlayer.GetComponent<AvatarInformation>().Generator) return;

        NavMeshHit hit;
        // Places the generator on the Default navmesh area within 5 units of the player, lowered
        // by 0.15. Without navmesh in reach it is kept.
        if (!NavMesh.SamplePosition(LocalPlayer.transform.position, out hit, 5, 1 << NavMesh.GetNavMeshLayerFromName("Default"))) return;
        GameObject generator = Instantiate(Generator);
        generator.transform.position = hit.position - new Vector3(0, 0.15f, 0);
        // The generator is used up only after a successful placement.
        LocalPlayer.GetComponent<AvatarInformation>().Generator = false;
    }
}
