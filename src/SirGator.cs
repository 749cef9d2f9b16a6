/*
 * Once the saved "Gator" value reaches 10, plays the crying animation and swaps the audio to
 * CryingClip. This is checked at start and every frame, and the component then removes itself on a
 * later frame.
 */
using UnityEngine;

public class SirGator : MonoBehaviour
{
    [Header("Sounds")]
    public AudioClip CryingClip;

    private bool questDone = false;

    private void Start()
    {
        if (PlayerPrefs.GetInt("Gator") >= 10)
        {
            QuestDone();
        }
    }

    private void Update()
    {
        if (questDone)
        {
            Destroy(GetComponent<SirGator>());
        }

        if (PlayerPrefs.GetInt("Gator") >= 10)
        {
            QuestDone();
        }
    }

    private void QuestDone()
    {
        if (questDone)
        {
            return;
        }

        questDone = true;

        GetComponent<Animator>().SetTrigger("cry");

        GetComponent<AudioSource>().Stop();
        GetComponent<AudioSource>().clip = CryingClip;
        GetComponent<AudioSource>().Play();
    }
}
