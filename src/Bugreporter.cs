/*
 * Shows a bug-report panel whose button is toggled with F11 and blocks avatar input while the
 * panel is open. The description is sent as a URL query string with a WWW request.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Bugreporter : MonoBehaviour {

    [Header("UI Elements")]
    public GameObject BugreporterButtonUI;
    public GameObject BugreporterUI;
    public Text BugDescriptionText;
    GameObject LocalPlayer;

    void Start () {
    }

    void Update()
    {
        // Until an object tagged LocalAvatar exists, nothing else runs, F11 included.
        if (!LocalPlayer)
        {
            LocalPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");
            return;
        }

        if (Input.GetKeyDown(KeyCode.F11))
            BugreporterButtonUI.SetActive(!BugreporterButtonUI.activeSelf);

        // Written every frame, so any other value of lockControllerInputUI is overwritten while a
        // player exists.
        if (BugreporterUI.activeSelf == true)
            LocalPlayer.GetComponent<AvatarController>().lockControllerInputUI = true;
        else
            LocalPlayer.GetComponent<AvatarController>().lockControllerInputUI = false;
    }

    public void OpenUI()
    {
        BugreporterUI.SetActive(true);
    }

    public void ReportBug()
    {
        // Descriptions under 10 characters close the panel without sending.
        if (BugDescriptionText.text.Length < 10)
        {
            CloseUI();
            return;
        }

        // StartCoroutine runs PostData up to its first yield at once, so the URL is built before
        // CloseUI clears the text.
        StartCoroutine(PostData());
        CloseUI();
    }

    IEnumerator PostData()
    {
        WWW hs_post = new WWW("https://www.bugtracker.example/pages/_1n53rtBu9.php?description=" + WWW.EscapeURL(BugDescriptionText.text));
        yield return hs_post;

        // A failure is only printed; nothing is retried.
        if (hs_post.error != null)
        {
            print("There was an error posting the high score: " + hs_post.error);
        }
    }

    public void CloseUI()
    {
        BugDescriptionText.text = string.Empty;
        BugreporterUI.SetActive(false);
    }
}
