/*
 * Shows a boss health bar. BossFightStart turns on the frame and the bar chosen by index. Update
 * then fills that bar each frame from the boss's NPC_Navigation life over maxLife. When life
 * reaches zero, Update hides the frame and bar and clears the boss; BossFightBreak does the same
 * reset on demand.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossfightUI : MonoBehaviour {

	[Header("UI Elements")]
    public GameObject BossfightFrame;
    public GameObject[] BossElements;

    [Header("Boss")]
    public GameObject Boss;

    /// <summary>
    /// -1 means no fight is running, and Update tests it before indexing BossElements.
    /// </summary>
    private int bossID = -1;
	
    public void BossFightStart(GameObject _boss, int _bossID)
    {
        BossfightFrame.SetActive(true);
        BossElements[_bossID].SetActive(true);
        bossID = _bossID;

        Boss = _boss;
    }

    public void BossFightBreak()
    {
        BossfightFrame.SetActive(false);
        // Only a running fight has a bar to hide; the state is reset as on the boss's death.
        if (bossID != -1) BossElements[bossID].SetActive(false);
        Boss = null;
        bossID = -1;
    }

    void Update ()
    {
        if (!Boss || bossID == -1) { return; }

        // The Image sits on the bar's first child and is refreshed every frame, so it follows
        // damage without any call from the boss.
        BossElements[bossID].transform.GetChild(0).GetComponent<Image>().fillAmount =
            Boss.GetComponent<NPC_Navigation>().life / Boss.GetComponent<NPC_Navigation>().maxLife;

        if (Boss.GetComponent<NPC_Navigation>().life <= 0f)
        {
            BossfightFrame.SetActive(false);
            BossElements[bossID].SetActive(false);
            Boss = null;
            bossID = -1;
        }
        
    }
}
