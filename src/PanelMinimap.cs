/*
 * Turns the minimap and its compass using the signed angle between the player's forward vector and
 * the flat direction to the north-pole transform. It also keeps the minimap camera 500 units above
 * the player. The player is found by tag and the north pole by name when either is missing, and
 * the method returns early until both are set.
 */
using UnityEngine;

public class PanelMinimap : MonoBehaviour
{
    [Header("Transforms")]
    public Transform NorthPoleTransform;
    public Transform MinimapCamera;

    [Header("UI Elements")]
    public RectTransform Compass;
    public RectTransform Minimap;

    private Transform LocalPlayer;

    void Start()
    {
    }

    void Update()
    {
        if (!LocalPlayer)
        {
            GameObject player = GameObject.FindWithTag("LocalAvatar");
            // If no avatar is tagged yet, nothing updates this frame.
            if (!player) return;
            LocalPlayer = player.transform;
        }

        if (!NorthPoleTransform)
        {
            NorthPoleTransform = GameObject.Find("NorthPoleTransform").transform;
            return;
        }

        // The y values are dropped, so only the horizontal direction to the pole counts.
        Vector3 VektorNord = new Vector3(NorthPoleTransform.position.x, 0, NorthPoleTransform.position.z) - new Vector3(LocalPlayer.position.x, 0, LocalPlayer.position.z);
        float kompassWert = Vector3.SignedAngle(VektorNord, LocalPlayer.forward, Vector3.up);

        // The compass uses the same angle as the map, turned a further -90 degrees.
        Compass.rotation = Quaternion.Euler(0f, 0f, kompassWert - 90);
        Minimap.rotation = Quaternion.Euler(0f, 0f, kompassWert);

        // Only the camera's position follows the player; its rotation is left unchanged.
        MinimapCamera.position = LocalPlayer.position + new Vector3(0, 500, 0);
    }
}
