/*
 * Clicking sets one of two random animator triggers and plays a random clip from Clips, and clicks
 * while a clip is still playing are ignored.
 */
using UnityEngine;

public class NPC_Schwurbler : MonoBehaviour
{
    [Header("Animation")]
    public Animator Anim;

    [Header("Clips")]
    public AudioClip[] Clips;

    string[] triggers = new string[2]
    {
        "trigger1",
        "trigger2"
    };

    private void OnMouseDown()
    {
        if (GetComponent<AudioSource>().isPlaying) return;

        string current = triggers[Random.Range(0, triggers.Length)];
        Anim.SetTrigger(current);

        GetComponent<AudioSource>().clip = Clips[Random.Range(0, Clips.Length)];
        GetComponent<AudioSource>().Play();
    }
}
