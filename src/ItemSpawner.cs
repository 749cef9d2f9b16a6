/*
 * Runs a shop shelf that restocks over time and sells one item per click. Start shows the price
 * and starts a self-rescheduling IncreaseAmmount loop, which adds one item up to the number of
 * item models. A click within 4 units, with stock and enough screws, dispatches on type to a
 * handler. The handler gives the avatar its item, charges ScrewPricePerItem, lowers the stock and
 * refreshes which models are visible.
 */
using UnityEngine;

public class ItemSpawner : MonoBehaviour {

	[Header("Parameter")]
    public GameObject[] Items;
    /// <summary>
    /// Stock between 0 and Items.Length; DisplayItems shows the first CurrentAmmount models.
    /// </summary>
    public int CurrentAmmount;
    public int ScrewPricePerItem;
    public TextMesh price;
    public int type;
    public float respawnTimer = 20f;

    private GameObject LocalPlayer;

    void Start()
    {
        price.text = ScrewPricePerItem.ToString();
        IncreaseAmmount();
    }

    void IncreaseAmmount()
    {
        if (CurrentAmmount < Items.Length)
        {
            CurrentAmmount += 1;
            DisplayItems();
        }
        // Rescheduled even when full, so restocking resumes after a sale; a respawnTimer of 20
        // waits between 20 and 60 seconds.
        Invoke("IncreaseAmmount", Random.Range(respawnTimer, 3 * respawnTimer));
    }

    void Update()
    {
        if (!LocalPlayer)
        {
            LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
            return;
        }
    }

    void OnMouseDown()
    {
        if (CurrentAmmount == 0) { return; }
        if (Vector3.Distance(LocalPlayer.transform.position, transform.position) > 4f) { return; }
        // The avatar needs at least the price in screws, and paying exactly the price leaves zero.
        if ((LocalPlayer.GetComponent<AvatarInformation>().screws - ScrewPricePerItem) < 0) { return; }

        // Glauboli
        if (type == 0)
        {
            // Each type matches at most one branch, and a type outside 0 to 5 sells nothing.
            HandleGlauboli();
        }
        
        // Dynamite
        if (type == 1)
        {
            HandleDynamite();
        }

        // Schultuete
        if (type == 2)
        {
            HandleSchultuete();
        }

        // Discus
        if (type == 3)
        {
            HandleDiscus();
        }

        // Syringe
        if (type == 4)
        {
            HandleSyringe();
        }

        // Generator
        if (type == 5)
        {
            HandleGenerator();
        }
    }

    void HandleGlauboli()
    {
        // Glauboli stops at 99; a full stack leaves screws and stock untouched.
        if (LocalPlayer.GetComponent<AvatarInformation>().glauboli == 99) { return; }

        LocalPlayer.GetComponent<AvatarInformation>().glauboli += 1;
        LocalPlayer.GetComponent<AvatarInformation>().screws -= ScrewPricePerItem;
                    
        CurrentAmmount--;
        GetComponent<AudioSource>().Play();
        DisplayItems();
    }

    void HandleDynamite()
    {
        // Dynamite stops at 9, with the same no-sale outcome.
        if (LocalPlayer.GetComponent<AvatarInformation>().dynamit == 9) { return; }

        LocalPlayer.GetComponent<AvatarInformation>().dynamit += 1;
        LocalPlayer.GetComponent<AvatarInformation>().screws -= ScrewPricePerItem;

        CurrentAmmount--;
        GetComponent<AudioSource>().Play();
        DisplayItems();
    }

    void HandleSchultuete()
    {
        // Weapon items have no limit check here, so the sale goes through whenever the click
        // checks passed.
        LocalPlayer.GetComponent<AvatarInformation>().LoadWeapon(1);
        LocalPlayer.GetComponent<AvatarInformation>().screws -= ScrewPricePerItem;

        CurrentAmmount--;
        GetComponent<AudioSource>().Play();
        DisplayItems();
    }

    void HandleDiscus()
    {
        LocalPlayer.GetComponent<AvatarInformation>().LoadWeapon(2);
        LocalPlayer.GetComponent<AvatarInformation>().screws -= ScrewPricePerItem;
        
        CurrentAmmount--;
        GetComponent<AudioSource>().Play();
        DisplayItems();
    }

    void HandleSyringe()
    {
        LocalPlayer.GetComponent<AvatarInformation>().LoadWeapon(3);
        LocalPlayer.GetComponent<AvatarInformation>().screws -= ScrewPricePerItem;
        
        CurrentAmmount--;
        GetComponent<AudioSource>().Play();
        DisplayItems();
    }

    void HandleGenerator()
    {
        // The generator can only be owned once.
        if (LocalPlayer.GetComponent<AvatarInformation>().Generator) { return; }

        LocalPlayer.GetComponent<AvatarInformation>().Generator = true;
        LocalPlayer.GetComponent<AvatarInformation>().screws -= ScrewPricePerItem;
        
        CurrentAmmount--;
        GetComponent<AudioSource>().Play();
        DisplayItems();
    }

    void DisplayItems()
    {
        // Everything is hidden first and the first CurrentAmmount are shown, so a stock of 2 shows
        // Items[0] and Items[1].
        foreach (GameObject go in Items)
        {
            go.SetActive(false);
        }
        for (int i = 0; i < CurrentAmmount; i++)
        {
            Items[i].SetActive(true);
        }
    }

}
