using UnityEngine;

/// <summary>
/// Turret that aims at a Haunebu or Submarine inside its trigger and fires when the barrel ray
/// meets it.
/// </summary>
public class AutomatikFlak : MonoBehaviour {
    [Header("Components")]
    public Transform Flak;
    public Transform Kanone;

    [Header("Particles")]
    public GameObject ShotParticle;
    public GameObject HitParticle;
    
    [Header("Target")]
    public Transform Target;
    float oldY;
    bool shotActive = false;

    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {
        if (!Target) return;

        Flak.LookAt(Target);

        // zweite Achse anpassen
        float rotateZ = 360 - Flak.localEulerAngles.x;
        // Pitch is removed from Flak so it only turns around the vertical axis, and the animation
        // handles elevation.
        Flak.localEulerAngles = new Vector3(0, Flak.localEulerAngles.y, 0);

        // Animationslänge: 60 Frames @24Hz -> 2.5 Sekunden
        if (rotateZ >= 0 && rotateZ <= 60) GetComponent<Animator>().Play("Flak", -1, rotateZ / 60.0f);

        RaycastHit hit;
        Physics.Raycast(Kanone.position, Kanone.forward, out hit, Mathf.Infinity);
        // It fires only when the ray's first hit belongs to Target itself. A collider on a child
        // object has its own transform and counts as a miss.
        if (!hit.collider || hit.collider.transform != Target) return;

        // Raycast trifft Space Shuttle -> Schießen
        if (shotActive) return;
        // At most one shot per 0.25 seconds, so four per second.
        shotActive = true;
        Invoke("ResetShotActive", 0.25f);

        // Partikel instantiieren
        GameObject ShotParticleInstance = Instantiate(ShotParticle, Kanone.transform);
        Destroy(ShotParticleInstance, 5.0f);

        GameObject HitParticleInstance = Instantiate(HitParticle);
        HitParticleInstance.transform.position = hit.point;
        // Parented to what was hit so the effect moves with the target.
        HitParticleInstance.transform.parent = hit.collider.transform;
        Destroy(HitParticleInstance, 5.0f);

        // Shuttle-Schaden
        float dmg = Random.Range(100.0f, 150.0f);
        // Each shot does 100 to 150 damage. Without HaunebulControl, the SubmarineControl is read
        // three parents up, so Target must have three ancestors.
        if (Target.GetComponent<HaunebulControl>()) Target.GetComponent<HaunebulControl>().GetDamage(dmg);
        else if (Target.parent.transform.parent.transform.parent.GetComponent<SubmarineControl>())
            Target.parent.transform.parent.transform.parent.GetComponent<SubmarineControl>().GetDamage(dmg);
    } // end func

    void OnTriggerEnter(Collider entity) {
        // Haunebu 1 im Attraktor -> Ziel: Haunebu 1
        if (entity.tag == "Haunebu" || entity.tag == "Submarine") Target = entity.transform;
    } // end func

    void OnTriggerExit(Collider entity) {
        // Haunebu 1 verlässt Attraktor -> Kein Ziel
        // Only the current target leaving clears it.
        if (entity.transform == Target) Target = null;
    }

    void ResetShotActive() {
        shotActive = false;
    } // end func
} // end class
