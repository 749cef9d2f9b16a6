/*
 * Static lookup tables that share a weapon ID from 0 to 3: a model path, a sprite path, an
 * animator layer index and that layer's weight. A caller uses one ID across all four tables, and
 * ID 0 has an empty model path.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponBase : MonoBehaviour
{
    static public Dictionary<int, string> modelPath = new Dictionary<int, string>()
    {
        { 0, string.Empty },
        { 1, "Models/SchultütePrefab" },
        { 2, "Models/DiscusPrefab" },
        { 3, "Models/SpritzePrefab" }
    };

    static public Dictionary<int, string> spritePath = new Dictionary<int, string>()
    {
        { 0, "Textures/Empty" },
        { 1, "Textures/Schultüte" },
        { 2, "Textures/Discus" },
        { 3, "Textures/Spritze" }
    };

    /// <summary>
    /// Animator layer per weapon: IDs 0 to 2 share layer 1, and ID 3 uses layer 2.
    /// </summary>
    static public Dictionary<int, int> weaponLayerID = new Dictionary<int, int>()
    {
        { 0, 1 },
        { 1, 1 },
        { 2, 1 },
        { 3, 2 },
    };

    /// <summary>
    /// Weights of 0 or 1 for that layer; for example, ID 2 uses layer 1 at weight 0.
    /// </summary>
    static public Dictionary<int, float> weaponLayerWeight = new Dictionary<int, float>()
    {
        { 0, 0 },
        { 1, 1 },
        { 2, 0 },
        { 3, 1 },
    };
}
