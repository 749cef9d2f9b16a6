/*
 * Stores anchor positions and angles that harbour colliders read by index.
 */
using UnityEngine;

public class SubmarineAnchorData : MonoBehaviour
{
    [Header("Data")]
    public Vector3[] AnchorPos;
    public Vector3[] AnchorEuler;
}
