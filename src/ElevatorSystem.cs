/*
 * Runs a two-stop elevator whose status, 1 or 2, names the stop whose door is open and whose
 * trigger is active. The status is loaded from PlayerPrefs at start and saved on quit. StartMoving
 * disables both triggers and teleports the player after 1 s, under an 8 s loading screen. At 10 s,
 * ChangeElevatorStatus opens the destination stop.
 */
using UnityEngine;

public class ElevatorSystem : MonoBehaviour
{
    [Header("Parameter")]
    public int ElevatorStatus;
    public int ElevatorStatusAfterUse;
    public Vector3[] ElevatorTeleportPosition;

    public ElevatorDoors[] ElevatorDoors;

    public ElevatorTrigger[] ElevatorTriggers;

    [Header("UI Elements")]
    public GameObject LoadingScreen;

    GameObject localPlayer;

    private void Start()
    {
        // A stored value other than 1 or 2, including 0 when nothing was saved, opens no door.
        ElevatorStatus = PlayerPrefs.GetInt("Elevator");

        if(ElevatorStatus == 1)
        {
            ElevatorDoors[0].OpenFlag = true;
        }
        else if(ElevatorStatus == 2)
        {
            ElevatorDoors[1].OpenFlag = true;
        }
    }

    private void OnApplicationQuit()
    {
        PlayerPrefs.SetInt("Elevator", ElevatorStatus);
    }

    private void Update()
    {
        if (!localPlayer)
        {
            localPlayer = GameObject.FindGameObjectWithTag("LocalAvatar");

            if (localPlayer)
            {
                // The triggers are set 5 s after the local avatar is first found.
                Invoke("SetTrigger", 5f);
            }
        }
    }

    void SetTrigger()
    {
        ElevatorTriggers[0].TriggerActive = false;
        ElevatorTriggers[1].TriggerActive = false;

        if (ElevatorStatus == 1)
        {
            ElevatorTriggers[0].TriggerActive = true;
        }
        else if (ElevatorStatus == 2)
        {
            ElevatorTriggers[1].TriggerActive = true;
        }
    }

    /// <summary>
    /// Enables only the chosen stop's door and trigger and closes the other stop's.
    /// </summary>
    public void ChangeElevatorStatus(int _newStatus)
    {
        ElevatorStatus = _newStatus;

        if(ElevatorStatus == 1)
        {
            ElevatorDoors[0].OpenFlag = true;
            ElevatorTriggers[0].TriggerActive = true;
            ElevatorDoors[1].OpenFlag = false;
            ElevatorTriggers[1].TriggerActive = false;
        }
        else if(ElevatorStatus == 2)
        {
            ElevatorDoors[1].OpenFlag = true;
            ElevatorTriggers[1].TriggerActive = true;
            ElevatorDoors[0].OpenFlag = false;
            ElevatorTriggers[0].TriggerActive = false;
        }
    }

    public void StartMoving(int _newStatusAfterUse)
    {
        ElevatorTriggers[0].TriggerActive = false;
        ElevatorTriggers[1].TriggerActive = false;

        ElevatorStatusAfterUse = _newStatusAfterUse;

        GetComponent<AudioSource>().Play();

        Invoke("ShowLoadingScreen", 1f);
        Invoke("ChangeStatus", 10f);
    }

    void ShowLoadingScreen()
    {
        // Status 1 or 2 selects index 0 or 1, and the position is applied as the player's
        // localPosition.
        localPlayer.transform.localPosition = ElevatorTeleportPosition[ElevatorStatusAfterUse - 1];
        localPlayer.transform.localEulerAngles = new Vector3(0, -90, 0);

        LoadingScreen.SetActive(true);
        Invoke("ResetLoadingScreen", 8f);
    }

    void ResetLoadingScreen()
    {
        LoadingScreen.SetActive(false);
    }

    void ChangeStatus()
    {
        ChangeElevatorStatus(ElevatorStatusAfterUse);
    }
}
