using UnityEngine;

public class DamageCollider : MonoBehaviour {
    [Header("Parameter")]
    public float maxDamage = 10f;
    public bool activeFlag = true;

    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    /// <summary>
    /// Only the LocalAvatar is hurt, and only while activeFlag is set, which attackers switch on
    /// and off to time their hits.
    /// </summary>
    private void OnTriggerEnter(Collider entity) {
        if (entity.tag != "LocalAvatar") return;

        if (!activeFlag) return;
        entity.GetComponent<GetDamage>().GetHit(maxDamage);
    }
}
