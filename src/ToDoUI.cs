/*
 * Shows a checklist of game goals. While MenuUI is open, Update turns each of the eleven CheckUIs
 * entries on or off from game state every frame, and ToggleMenuUI opens and closes the menu. The
 * first check comes from the GlobusSprengung reference and the rest from PlayerPrefs keys, so
 * CheckUIs needs at least eleven entries in that order.
 */
using UnityEngine;

public class ToDoUI : MonoBehaviour
{
    [Header("UI Elements")]
    public GameObject MenuUI;
    public GameObject[] CheckUIs;

    [Header("CheckElements")]
    public GlobusSprengung event1;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // A closed menu skips all checks, so the marks change only while it is visible.
        if (!MenuUI.activeSelf)
            return;

        if (event1.isDestroyed == 1)
        {
            CheckUIs[0].SetActive(true);
        }
        else
        {
            CheckUIs[0].SetActive(false);
        }

        // GetInt returns 0 for a key that was never set, so goals not yet reached show unchecked.
        if (PlayerPrefs.GetInt("OnkelHarald") == 1)
        {
            CheckUIs[1].SetActive(true);
        }
        else
        {
            CheckUIs[1].SetActive(false);
        }

        if (PlayerPrefs.GetInt("Haunebu") == 1)
        {
            CheckUIs[2].SetActive(true);
        }
        else
        {
            CheckUIs[2].SetActive(false);
        }

        if (PlayerPrefs.GetInt("Yggi") == 1)
        {
            CheckUIs[3].SetActive(true);
        }
        else
        {
            CheckUIs[3].SetActive(false);
        }

        if (PlayerPrefs.GetInt("VanDestroyed") == 1)
        {
            CheckUIs[4].SetActive(true);
        }
        else
        {
            CheckUIs[4].SetActive(false);
        }

        if (PlayerPrefs.GetInt("Luna") == 1)
        {
            CheckUIs[5].SetActive(true);
        }
        else
        {
            CheckUIs[5].SetActive(false);
        }

        // This goal is a count rather than a flag: 9 leaves the mark off, and 10 or more turns it
        // on.
        if (PlayerPrefs.GetInt("Gator") >= 10)
        {
            CheckUIs[6].SetActive(true);
        }
        else
        {
            CheckUIs[6].SetActive(false);
        }

        if (PlayerPrefs.GetInt("Hafen") == 1)
        {
            CheckUIs[7].SetActive(true);
        }
        else
        {
            CheckUIs[7].SetActive(false);
        }

        if (PlayerPrefs.GetInt("Winfin") == 1)
        {
            CheckUIs[8].SetActive(true);
        }
        else
        {
            CheckUIs[8].SetActive(false);
        }

        if (PlayerPrefs.GetInt("Eiswall") == 1)
        {
            CheckUIs[9].SetActive(true);
        }
        else
        {
            CheckUIs[9].SetActive(false);
        }

        if (PlayerPrefs.GetInt("KingFlo") == 1)
        {
            CheckUIs[10].SetActive(true);
        }
        else
        {
            CheckUIs[10].SetActive(false);
        }
    }

    public void ToggleMenuUI()
    {
        MenuUI.SetActive(!MenuUI.activeSelf);
    }
}
