using UnityEngine;
using static Build;

/// <summary>The scenes by build index, and the assets the scripts load from Resources.</summary>
static class Scenes
{
    public static void Build(int level)
    {
        switch (level)
        {
            case 1: Menu.Intro(); break;
            case 2: Menu.Selection(); break;
            case 3: World.Build(); break;
        }
    }

    /// <summary>The weapons of WeaponBase: a model under Models/ and a sprite under Textures/.</summary>
    public static void RegisterResources()
    {
        foreach (var name in new[] { "Empty", "Schultüte", "Discus", "Spritze" })
            Resources.Register("Textures/" + name, Sprite(name));

        // Melee weapons carry their hitbox on child 0; the discus is thrown whole.
        var schultuete = Prefab("SchultütePrefab");
        var hit = Obj("SchultueteHit", schultuete, 0, 0.3f, 0);
        hit.Trigger<BoxCollider>(0.6f);
        hit.Add<DamageColliderPlayer>(d => d.maxDamage = 10);
        Resources.Register("Models/SchultütePrefab", schultuete);

        var discus = Prefab("DiscusPrefab");
        discus.Trigger<BoxCollider>(0.4f);
        discus.Add<Animator>();
        discus.Add<DamageColliderPlayer>(d => d.maxDamage = 20);
        Resources.Register("Models/DiscusPrefab", discus);

        // The syringe carries Flo+, the only thing that hurts King Flo; it breaks on anything else.
        var spritze = Prefab("SpritzePrefab");
        var needle = Obj("SpritzeHit", spritze, 0, 0.2f, 0);
        needle.Trigger<BoxCollider>(0.3f);
        needle.Add<DamageColliderPlayer>(d =>
        {
            d.maxDamage = 40;
            d.FloPlusActive = true;
            d.DestroyWeapon = Particle("SpritzeBroken");
        });
        Resources.Register("Models/SpritzePrefab", spritze);
    }
}
