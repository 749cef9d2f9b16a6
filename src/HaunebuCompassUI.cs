/*
 * Slides a compass strip sideways by the signed angle between the craft's flattened forward vector
 * and the flat direction to the north-pole transform. Each degree moves it 3.33 units, so 90
 * degrees gives x 299.7, while y stays at 4.1.
 */
using UnityEngine;

public class HaunebuCompassUI : MonoBehaviour
{
    [Header("Transforms")]
    public Transform Haunebu;
    public Transform NorthPole;

    [Header("UI Elements")]
    public RectTransform Compass;

    void Update()
    {
        if (!NorthPole)
        {
            // The north pole is found by name when unassigned, and that frame returns.
            NorthPole = GameObject.Find("NorthPoleTransform").transform;
            return;
        }

        // Both points drop their y, so a height difference does not change the angle.
        Vector3 VektorNord = new Vector3(NorthPole.position.x, 0, NorthPole.position.z) - new Vector3(Haunebu.position.x, 0, Haunebu.position.z);

        float kompassWert = Vector3.SignedAngle(VektorNord, new Vector3(Haunebu.forward.x, 0, Haunebu.forward.z), NorthPole.up);

        Compass.anchoredPosition = new Vector2(kompassWert * 3.33f, 4.1f);
    }
}
