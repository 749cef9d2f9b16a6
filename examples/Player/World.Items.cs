/*
 * Places the shop stands, YggiJojo and the traps of scene 3. Each of the six goods gets a stand
 * with a short clip, three inactive item slots, a price TextMesh and an ItemSpawner holding its
 * price and index. The other objects are single NPCs or trigger boxes, each with one script.
 */
using UnityEngine;
using static Build;

/// <summary>Scene 3: the shop stands, YggiJojo and the traps.</summary>
static partial class World
{
    static void Items()
    {
        string[] goods = { "Glauboli", "Dynamite", "Schultuete", "Discus", "Syringe", "Generator" };
        // Prices pair with goods by index, so Dynamite costs 5 and Generator 20. The loop runs
        // over goods, so both arrays need the same length.
        int[] prices = { 2, 5, 10, 12, 15, 20 };
        for (int type = 0; type < goods.Length; type++)
        {
            // The stands line up at x 20, six apart: type 0 at z -10, type 5 at z 20.
            var stand = Obj("Shop" + goods[type], null, 20, 0, -10 + 6 * type).Box(2, 1, 2);
            stand.Audio(0.5f);
            var items = new GameObject[3];
            // The slots sit at x -0.5, 0 and 0.5 above the stand.
            for (int i = 0; i < items.Length; i++) items[i] = Obj(goods[type] + "Item" + i, stand, -0.5f + 0.5f * i, 1, 0).Off();
            var price = Obj(goods[type] + "Price", stand, 0, 2, 0).Add<TextMesh>();
            int t = type;
            stand.Add<ItemSpawner>(s =>
            {
                s.Items = items;
                s.ScrewPricePerItem = prices[t];
                s.price = price;
                s.type = t;
            });
        }

        var yggi = Obj("YggiJojo", null, 300, 0, 0);
        yggi.Add<CapsuleCollider>(c => c.center = new Vector3(0, 1, 0));
        yggi.Add<Animator>();
        yggi.Add<YggiJojo>();

        var klo = Obj("KloPlus", null, -40, 0, 0);
        klo.Trigger<BoxCollider>();
        klo.Add<Animator>();
        klo.Audio(2);
        klo.Add<KloPlus>();

        Obj("KillCollider", null, -50, -5, 0).Trigger<BoxCollider>(4).gameObject.Add<KillCollider>();

        var winfinTrap = Obj("WinfinDeathTrigger", null, -60, 0, 0);
        winfinTrap.Trigger<BoxCollider>(4);
        // Given a parent, Particle makes the effect a child of the trap rather than a prefab.
        winfinTrap.Add<WinfinDeathTrigger>(w => w.DeathParticle = Particle("WinfinDeathParticle", winfinTrap).Off());

        var pest = Obj("Pestdoktor", null, -70, 0, 0);
        pest.Trigger<BoxCollider>(6);
        pest.Add<NPC_Pestdoktor>();
    }
}
