/*
 * Drives a character selection screen. ChangeCharacter moves modelID on through Models, turns the
 * shown model 90 degrees with vSpeed 1, and spawns the next model a second later. buttonInactive
 * blocks presses for 1 s after Start and for 2 s after each press. EnterWorld passes modelID on
 * through StaticVar.modelID and loads scene 3.
 */
using UnityEngine;

public class CharacterSelectionManager : MonoBehaviour
{
    [Header("Spawn")]
    public GameObject SpawnPoint;

    [Header("Models")]
    public int modelID = 0;
    public GameObject[] Models;
    public GameObject ModelInstance;
    public bool buttonInactive = true;

    // Start is called before the first frame update
    void Start()
    {
        Invoke("ResetButton", 1);
        
    }

    void ResetButton()
    { 
        buttonInactive = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ChangeCharacter()
    {
        if (buttonInactive)
        {
            return;
        }
        buttonInactive = true;

        modelID++;

        // With three models, the index goes 0, 1, 2, 0.
        if(modelID >= Models.Length)
        {
            modelID = 0;
        }

        ModelInstance.transform.Rotate(0, 90, 0);
        ModelInstance.GetComponent<Animator>().SetFloat("vSpeed", 1);
        Invoke("ResetButton", 2f);

        Invoke("InvokeSpawn", 1);
    }

    void InvokeSpawn()
    {
        SpawnModel(modelID);
    }

    public void SpawnModel(int _modelID)
    {
        modelID = _modelID;
        ModelInstance = Instantiate(Models[modelID], SpawnPoint.transform);
        ModelInstance.GetComponent<AvatarController>().enabled = false;

        ModelInstance.GetComponent<Animator>().SetFloat("vSpeed", 1);
    }

    public void EnterWorld()
    {
        StaticVar.modelID = modelID;
        Application.LoadLevel(3);
    }
}
