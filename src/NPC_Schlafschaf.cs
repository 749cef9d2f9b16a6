/*
 * Swaps one model for another as the local avatar passes through this trigger: entering while
 * sheep is true calls SpawnReptilianModel, and leaving while sheep is false calls SpawnSheepModel.
 * Each swap instantiates SpawningObject, a particle explosion and a short-lived sound emitter,
 * then destroys this object's parent, so only the new copy remains. reptiloidName is handed to
 * each copy, which keeps the models of one character linked. CheckInstance counts matching models
 * and blocks a swap that would add another. NPC_Navigation also calls SpawnSheepModel on idle
 * frames of a living NPC.
 */
using UnityEngine;

public class NPC_Schlafschaf : MonoBehaviour
{
    /// <summary>
    /// Copied into each spawned copy and compared in CheckInstance to tell which models belong
    /// together.
    /// </summary>
    public string reptiloidName;

    [Header("Models")]
    public GameObject ParentObject;
    public GameObject SpawningObject;
    [Header("Particle")]
    public GameObject Explosion;
    public AudioClip Spawn;

    public GameObject SoundEmitter;

    [Header("Parameter")]
    public bool sheep = true;

    private void OnTriggerEnter(Collider entity)
    {
        if (!sheep) return;

        if (entity.tag != "LocalAvatar") return;
        // A dead avatar, with life at zero or below, does not cause a swap.
        if (entity.GetComponent<AvatarInformation>().life <= 0) return;

        SpawnReptilianModel();
    }

    private void OnTriggerExit(Collider entity)
    {
        if (sheep) return;

        if (entity.tag != "LocalAvatar") return;

        SpawnSheepModel();
    }

    void SpawnReptilianModel()
    {
        if (!CheckInstance()) return;

        // Instantiating under ParentObject places the copy relative to it; clearing the parent
        // keeps that world placement but detaches the copy from ParentObject's hierarchy.
        GameObject SpawningObjectCopy = (GameObject)Instantiate(SpawningObject, ParentObject.transform);
        SpawningObjectCopy.transform.parent = null;
        SpawningObjectCopy.transform.localScale = Vector3.one;
        // The spawned model must carry NPC_Navigation and is set to chase the first object tagged
        // LocalAvatar.
        SpawningObjectCopy.GetComponent<NPC_Navigation>().target = GameObject.FindGameObjectWithTag("LocalAvatar").transform;
        // Child 0 must hold an NPC_Schlafschaf and child 1 a TextMesh; passing the name on lets
        // the next swap and CheckInstance see the same pair.
        SpawningObjectCopy.transform.GetChild(0).GetComponent<NPC_Schlafschaf>().reptiloidName = reptiloidName;
        SpawningObjectCopy.transform.GetChild(1).GetComponent<TextMesh>().text = reptiloidName;

        GameObject ExplosionCopy = (GameObject)Instantiate(Explosion, ParentObject.transform);
        ExplosionCopy.transform.parent = null;
        ExplosionCopy.GetComponent<ParticleSystem>().Play();

        PlaySpawnSound();

        // Destroying the parent removes the current model along with this component, so it is the
        // last step.
        Destroy(transform.parent.gameObject);
    }

    public void SpawnSheepModel()
    {
        if (!CheckInstance()) return;

        GameObject SpawningObjectCopy = (GameObject)Instantiate(SpawningObject, ParentObject.transform);
        SpawningObjectCopy.transform.parent = null;
        // The sheep copy gets a uniform scale of 1.1, unlike the scale of 1 used in
        // SpawnReptilianModel.
        SpawningObjectCopy.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        SpawningObjectCopy.transform.GetChild(0).GetComponent<NPC_Schlafschaf>().reptiloidName = reptiloidName;

        GameObject ExplosionCopy = (GameObject)Instantiate(Explosion, ParentObject.transform);
        ExplosionCopy.transform.parent = null;
        ExplosionCopy.GetComponent<ParticleSystem>().Play();

        PlaySpawnSound();

        Destroy(transform.parent.gameObject);
    }

    void PlaySpawnSound()
    {
        GameObject SoundEmitterCopy = (GameObject)Instantiate(SoundEmitter, ParentObject.transform);
        SoundEmitterCopy.GetComponent<AudioSource>().clip = Spawn;
        SoundEmitterCopy.GetComponent<AudioSource>().Play();
        SoundEmitterCopy.transform.parent = null;
        // The emitter copy is destroyed one second later, whether or not the clip has finished.
        Destroy(SoundEmitterCopy, 1);
    }

    bool CheckInstance()
    {
        int counter = 0;

        // Counts objects tagged Schlafschaf whose NPC_Schlafschaf has the same reptiloidName and
        // returns false as soon as two are found; for example, this model plus one matching object
        // blocks the swap.
        foreach (var entity in GameObject.FindGameObjectsWithTag("Schlafschaf"))
        {
            if (entity.GetComponent<NPC_Schlafschaf>().reptiloidName == reptiloidName)
            {
                counter++;
            }

            if (counter == 2) return false;
        }

        return true;
    }
}
