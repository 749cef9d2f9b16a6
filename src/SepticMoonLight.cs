using UnityEngine;

/// <summary>
/// Sits on the object named SpetischerCollider. entityInMoonLight is the entity standing in its
/// light; boarding a vehicle or respawning clears it.
/// </summary>
public class SepticMoonLight : MonoBehaviour
{
    [Header("Parameter")]
    public GameObject entityInMoonLight;
}
