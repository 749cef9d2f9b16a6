/*
 * Applies damage to the avatar's AvatarInformation life. On death it schedules a respawn that
 * resets the world. GetHit plays a damage clip and lowers life, then either triggers the damage
 * animation or starts the death sequence; Respawn runs five seconds later through Invoke.
 */
using UnityEngine;

public class GetDamage : MonoBehaviour {
    [Header("Sounds")]
    public AudioClip damageClip;

    // Update is called once per frame
    void Update() {
    }

    public void GetHit(float dmgValue) {
        // Death sets life to exactly 0, so later hits return here and the death penalty and
        // respawn run once.
        if (GetComponent<AvatarInformation>().life == 0) return;

        // A clip that is already playing is not cut off, so rapid hits don't restart the sound.
        if (!GetComponent<AudioSource>().isPlaying) {
            GetComponent<AudioSource>().clip = damageClip;
            GetComponent<AudioSource>().Play();
        }

        GetComponent<AvatarInformation>().life -= dmgValue;
        if (GetComponent<AvatarInformation>().life <= 0.0f) {
            GetComponent<AvatarInformation>().life = 0.0f;
            // Each death adds 600 to the GameManager's GameTimer.
            GameObject.Find("GameManager").GetComponent<GameManager>().GameTimer += 600.0f;

            GetComponent<Animator>().SetTrigger("death");

            Camera.main.GetComponent<BleedBehavior>().autoFadeOut = true;
            BleedBehavior.BloodAmount = 0.3f;

            Invoke("Respawn", 5.0f);
        } else {
            // Hits under 1 still lower life but skip the flinch animation.
            if (dmgValue >= 1.0f)
                GetComponent<Animator>().SetTrigger("damage");
        }
    }

    public void Respawn() {
        GetComponent<Animator>().ResetTrigger("attackStandard");
        GetComponent<AvatarInformation>().life = 100;

        Camera.main.GetComponent<BleedBehavior>().autoFadeOut = false;
        BleedBehavior.BloodAmount = 0;

        GetComponent<Animator>().SetTrigger("respawn");
        transform.position = GameObject.Find("GameManager").GetComponent<GameManager>().RespawnPoint.transform.position;
        GameObject.Find("SpetischerCollider").GetComponent<SepticMoonLight>().entityInMoonLight = null;

        // Each boss manager's ReOpenGate acts only while its fight is active, refilling the boss's
        // life and opening the gate.
        GameObject[] BossManager = GameObject.FindGameObjectsWithTag("BossFightManager");
        foreach (GameObject manager in BossManager) {
            manager.GetComponent<BossFightManager>().ReOpenGate();
        }

        GameObject GameManager = GameObject.Find("GameManager");
        GameManager.GetComponent<GameManager>().Submarine.GetComponent<SubmarineControl>().ResetSubmarine();
        GameManager.GetComponent<GameManager>().Bus.GetComponent<BusControl>().ResetBus();

        // Any elevator status above 0 is set back to 1.
        if (GameManager.GetComponent<GameManager>().ES.ElevatorStatus > 0)
            GameManager.GetComponent<GameManager>().ES.ChangeElevatorStatus(1);

        GameObject.Find("PanelBossfights").GetComponent<BossfightUI>().BossFightBreak();
    } // end func
} // end class
