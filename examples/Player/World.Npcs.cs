/*
 * Builds scene 3's characters from parts. Npc gives a walking NPC a collider, agent, animator,
 * clip and NPC_Navigation, adds an aggression trigger and a damage hitbox as children, and returns
 * the aggression component. Npcs places two enemies, the sheep pair and the friendly NPCs, then
 * calls Bosses. Bosses builds Harald and HexchenLuna through Boss and BossManager, and King Flo by
 * hand. The World fields soundEmitter, mainCamera and canvasStandard are read here, and
 * globusManager receives Harald's manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using static Build;

/// <summary>
/// Scene 3: enemies, the sleeping sheep and its reptiloid form, the friendly NPCs and the three
/// bosses with their managers, triggers, gates, cameras and bars.
/// </summary>
static partial class World
{
    /// <summary>
    /// Set in Bosses to the three boss roots.
    /// </summary>
    static GameObject harald, hexchen, flo;

    /// <summary>A walking NPC with its aggression trigger and damage collider as next children.</summary>
    static NPC_AggressionCollider Npc(GameObject npc, float life, float attackDistance = 2)
    {
        npc.Add<CapsuleCollider>(c => c.center = new Vector3(0, 1, 0));
        npc.Add<NavMeshAgent>(a => a.stoppingDistance = 0.5f);
        npc.Add<Animator>();
        npc.Audio(0.6f);
        npc.Add<NPC_Navigation>(n =>
        {
            n.maxLife = life;
            n.life = life;
            // Every Npc drops 3 loot unless changed afterwards; Boss raises it to 10.
            n.loot = 3;
        });
        // Both children use the NPC's local space: the aggression box, 16 wide, is centred at
        // height 1, and the damage box, 1 wide, sits one unit in front.
        var aggression = Obj(npc.name + "Aggression", npc, 0, 1, 0);
        var damage = Obj(npc.name + "Damage", npc, 0, 1, 1);
        aggression.Trigger<BoxCollider>(16);
        aggression.Audio(1, true);
        damage.Trigger<BoxCollider>(1);
        // The damage collider is built on the damage child and handed to the aggression component.
        // Callers reach the NPC root through the returned component's npc field.
        return aggression.Add<NPC_AggressionCollider>(a =>
        {
            a.npc = npc;
            a.attackDisctance = attackDistance;
            a.dmgCollider = damage.Add<DamageCollider>(d => d.maxDamage = 10);
        });
    }

    static void Npcs()
    {
        // Two plain enemies 18 units apart, each with life 30.
        Npc(Obj("Enemy1", null, 40, 0, 30).Tag("Enemy"), 30);
        Npc(Obj("Enemy2", null, 58, 0, 30).Tag("Enemy"), 30);
        Sheep();

        var peter = Obj("Peter", null, 10, 0, 20).Box(1, 2, 1);
        peter.Add<Animator>();
        peter.Audio();
        peter.Add<NPC_Peter>(p =>
        {
            p.Clips = new[] { Clip("Peter1", 2), Clip("Peter2", 3), Clip("Peter3", 2.5f), Clip("Peter4", 1.5f) };
            p.Klingel = Clip("Klingel", 1);
            p.SoundEmitter = soundEmitter;
        });

        for (int id = 0; id < 4; id++)
        {
            // Four Schwurbler in a row, from x -10 to -19, each with an id from 0 to 3 that
            // matches its name.
            var schwurbler = Obj("Schwurbler" + id, null, -10 - 3 * id, 0, 20).Tag("Schwurbler").Box(1, 2, 1);
            var anim = schwurbler.Add<Animator>();
            schwurbler.Audio();
            // i copies id for the inits, which run inside Add, and gives clip names such as
            // Schwurbel2a.
            int i = id;
            schwurbler.Add<Schwurbler>(s => s.schwurblerID = i);
            schwurbler.Add<NPC_Schwurbler>(s =>
            {
                s.Anim = anim;
                s.Clips = new[] { Clip("Schwurbel" + i + "a", 3), Clip("Schwurbel" + i + "b", 4) };
            });
        }

        // Built through Npc, so the alien keeps the usual triggers. It then gets walkRadius 0 and
        // a second, much wider sight trigger of 30 that carries NPC_Alien.
        var alien = Npc(Obj("Alien", null, 80, 0, -20).Tag("Enemy"), 40).npc;
        alien.GetComponent<NPC_Navigation>().walkRadius = 0;
        var sight = Obj("AlienSight", alien, 0, 1, 0);
        sight.Trigger<BoxCollider>(30);
        // The laser starts inactive, with a weaker DamageCollider of 5, and NPC_Alien holds it as
        // LaserGroup.
        var laser = Obj("AlienLaser", alien, 0, 1.5f, 1).Off();
        laser.Trigger<BoxCollider>(1).gameObject.Add<DamageCollider>(d => d.maxDamage = 5);
        sight.Add<NPC_Alien>(a =>
        {
            a.npc = alien;
            a.LaserGroup = laser;
        });
        Obj("AlienName", alien, 0, 2.5f, 0).Add<TextMesh>(t => t.text = "Xo").gameObject.Add<NPC_AlienName>();

        var astronaut = Obj("Astronaut", null, 90, 0, -20);
        astronaut.Add<Animator>();
        astronaut.Add<NPC_Astronaut>();

        var cat = Obj("Cat", null, 12, 0, 12);
        cat.Add<NavMeshAgent>(a => { a.stoppingDistance = 0.3f; a.speed = 2; });
        cat.Add<Animator>();
        cat.Add<Cat>();

        // The name has a space, so commands must quote it, as in inspect "Sky Dome".
        Obj("Sky Dome").Add<TOD_Sky>();
        var toni = Obj("ToniMahagoni", null, -30, 0, 30);
        toni.Add<NavMeshAgent>(a => a.stoppingDistance = 0.3f);
        toni.Add<Animator>();
        toni.Add<ToniMahagoni>(t =>
        {
            // Toni's idle spot is where he starts; his peeing spot lies a few units away, and both
            // are separate scene objects.
            t.IdlePosition = Obj("ToniIdle", null, -30, 0, 30).transform;
            t.PeeingPosition = Obj("ToniPeeing", null, -36, 0, 34).transform;
            t.Peeing = Particle("ToniPeeingParticle", toni).Off();
            t.TalkingTrigger = Obj("ToniTalking", toni);
        });

        var winfin = Obj("Winfin+", null, 15, 0, -30);
        winfin.Add<CapsuleCollider>(c => c.center = new Vector3(0, 1, 0));
        winfin.Add<NavMeshAgent>(a => a.stoppingDistance = 0.3f);
        winfin.Add<Animator>();
        // The looping clip starts at build time, not from a script.
        winfin.Audio(2, true).Play();
        winfin.Add<Winfin>(w => w.MilkParticle = Particle("Milk", winfin).Off());

        var gator = Obj("SirGator", null, 60, 0, 80);
        gator.Add<Animator>();
        gator.Audio(3, true).Play();
        gator.Add<SirGator>(g => g.CryingClip = Clip("Crying", 4));

        Bosses();
    }

    /// <summary>The sheep and the reptiloid are prefabs of each other; one sheep stands in the scene.</summary>
    static void Sheep()
    {
        // The two forms are prefabs; only a copy of the sheep is placed in the scene.
        var sheep = Prefab("Schlafschaf");
        sheep.Add<CapsuleCollider>(c => c.center = new Vector3(0, 0.5f, 0));
        sheep.Add<Animator>();
        // The triggers, not the roots, carry the Schlafschaf tag and later the NPC_Schlafschaf
        // component.
        var sheepTrigger = Obj("SheepTrigger", sheep).Tag("Schlafschaf");
        sheepTrigger.Trigger<BoxCollider>(6);
        Obj("SheepName", sheep, 0, 1.5f, 0).Add<TextMesh>();

        var reptiloid = Prefab("Reptiloid").Tag("ReptiloidSpawn");
        var reptiloidTrigger = Obj("ReptiloidTrigger", reptiloid).Tag("Schlafschaf");
        reptiloidTrigger.Trigger<BoxCollider>(10);
        Obj("ReptiloidName", reptiloid, 0, 2.5f, 0).Add<TextMesh>();
        // Npc runs after the trigger and name are made, so the reptiloid's aggression and damage
        // children come after them, as children 2 and 3.
        Npc(reptiloid, 20, 2.5f);

        var explosion = Particle("SheepExplosion");
        var spawnClip = Clip("Spawn", 1);
        // Each form's script gets its own root as ParentObject and the other form as
        // SpawningObject, so the sheep points to the reptiloid and back. Both share one explosion,
        // one spawn clip and one name.
        NPC_Schlafschaf Form(GameObject trigger, GameObject root, GameObject other, bool isSheep) => trigger.Add<NPC_Schlafschaf>(s =>
        {
            s.reptiloidName = "Bernd";
            s.ParentObject = root;
            s.SpawningObject = other;
            s.Explosion = explosion;
            s.Spawn = spawnClip;
            s.SoundEmitter = soundEmitter;
            s.sheep = isSheep;
        });
        Form(sheepTrigger, sheep, reptiloid, true);
        // Form returns the component, so the reptiloid's navigation is given its own form's
        // NPC_Schlafschaf.
        reptiloid.GetComponent<NPC_Navigation>().SchlafSchaf = Form(reptiloidTrigger, reptiloid, sheep, false);
        reptiloid.GetComponent<NPC_Navigation>().walkRadius = 3;

        var placed = Object.Instantiate(sheep);
        placed.name = "Schlafschaf";
        placed.transform.position = new Vector3(60, 0, 60);
        // Child 1 is SheepName, after SheepTrigger at 0. The name is set only on the placed copy,
        // so the prefab's TextMesh stays empty.
        placed.transform.GetChild(1).GetComponent<TextMesh>().text = "Bernd";
    }

    /// <summary>
    /// Places everything relative to the boss position: the gate 15 toward -z, the camera 20, the
    /// manager 10 and the start trigger 12. The boss trigger goes 10 to the side at 20. For Harald
    /// at (100,0,100), this puts the gate at z 85, the camera at (100,5,80), the manager at z 90
    /// and the start trigger at z 88.
    /// </summary>
    static BossFightManager BossManager(string boss, GameObject npc, Vector3 at, string activation, string own)
    {
        var gate = Obj(boss + "Gate", null, at.x, 0, at.z - 15).Box(10, 4, 1);
        // The intro camera is the main one while it shows; with no target it keeps its fixed view.
        var cam = Obj(boss + "Cam", null, at.x, 5, at.z - 20).Tag("MainCamera").Off();
        cam.Add<Camera>();
        cam.Add<FlatCamera>();
        cam.Add<BleedBehavior>();
        // The boss canvas starts inactive and shows only the boss's name.
        var canvas = Ui("Canvas" + boss, null).Off();
        Text("Text" + boss, canvas, boss);
        var manager = Obj(boss + "FightManager", null, at.x, 0, at.z - 10).Tag("BossFightManager").Add<BossFightManager>(m =>
        {
            m.Boss = npc;
            m.MainCam = mainCamera;
            m.BossCam = cam;
            m.Gate = gate;
            m.CanvasStandard = canvasStandard;
            m.CanvasBoss = canvas;
            m.activationString = activation;
            m.ownString = own;
        });
        Obj(boss + "BossTrigger", null, at.x + 10, 0, at.z - 20).Tag("BossTrigger").Box(2, 2, 2).Add<BossTrigger>(t => t.BFM = manager);
        var start = Obj(boss + "StartTrigger", null, at.x, 0, at.z - 12);
        start.Trigger<BoxCollider>(4);
        start.Add<BossFightStartTrigger>(t => t.BFM = manager);
        return manager;
    }

    /// <summary>
    /// A boss is an Npc tagged Enemy with loot raised to 10 and a start point 8 toward -z. hurting
    /// becomes its list of damage types and killed its KilledString. PanelBossfights is found by
    /// name at build time, so it is null if that object doesn't exist yet.
    /// </summary>
    static GameObject Boss(string name, Vector3 at, float life, int bossID, float attackDistance, string killed, params string[] hurting)
    {
        var aggression = Npc(Obj(name, null, at.x, 0, at.z).Tag("Enemy"), life, attackDistance);
        var npc = aggression.npc;
        npc.GetComponent<NPC_Navigation>().bossStart = Obj(name + "Start", null, at.x, 0, at.z - 8).transform;
        npc.GetComponent<NPC_Navigation>().loot = 10;
        aggression.BossfightUI = GameObject.Find("PanelBossfights");
        aggression.BossID = bossID;
        npc.Add<NPC_BossDamage>(b =>
        {
            b.Damage = Clip("BossDamage", 1);
            b.Laughing = Clip("BossLaughing", 2);
            b.Victory = Clip("BossVictory", 3);
            b.PossibleDmgTypes = new List<string>(hurting);
            b.KilledString = killed;
        });
        return npc;
    }

    static void Bosses()
    {
        var at = new Vector3(100, 0, 100);
        harald = Boss("Harald", at, 150, 0, 3, "OnkelHarald", "dynamite", "schultüte");
        var haraldManager = BossManager("Harald", harald, at, "GlobusDestroyed", "OnkelHarald");
        // The boss and its manager share one gate, set on NPC_BossDamage once the manager exists.
        harald.GetComponent<NPC_BossDamage>().Gate = haraldManager.Gate;
        globusManager = haraldManager;

        // For HexchenLuna this places everything 50 units further along x than Harald.
        at = new Vector3(150, 0, 100);
        // Luna attacks with her own hands, not through her aggression trigger.
        hexchen = Boss("HexchenLuna", at, 150, 1, 0, "Luna", "schwurbeln", "schultüte", "dynamite");
        var lunaManager = BossManager("HexchenLuna", hexchen, at, "VanDestroyed", "Luna");
        hexchen.GetComponent<NPC_BossDamage>().Gate = lunaManager.Gate;
        var lunaAnim = hexchen.GetComponent<Animator>();
        lunaAnim.AddTransition("lunaAttack", "Attack");
        lunaAnim.AddLastingState("Death");
        var lunaUI = Ui("CanvasLunaBar", null).Off();
        var hands = Obj("LunaHands", hexchen, 0, 1, 1);
        hands.Trigger<BoxCollider>(1.5f);
        hexchen.Add<HexchenLunaTargeting>(h =>
        {
            // The hand collider starts with activeFlag false, and only the targeting script holds
            // it.
            h.DamageColliders = new[] { hands.Add<DamageCollider>(d => { d.maxDamage = 15; d.activeFlag = false; }) };
            h.DamageEffect = Particle("DrunkEffect");
            h.AttackSoundEmitter = Obj("LunaAttackSound", hexchen).Audio(1);
            h.SchwurbelAudios = new[] { Clip("LunaSchwurbel1", 3), Clip("LunaSchwurbel2", 4) };
            h.SchwurbelSoundEmitter = Obj("LunaSchwurbelSound", hexchen).Audio();
            h.DeathClip = Clip("LunaDeath", 3);
            // This arena gate lies 15 toward +z, opposite the BossManager gate at -15.
            h.Gate = Obj("LunaArenaGate", null, at.x, 0, at.z + 15).Box(10, 4, 1);
            h.MainUI = lunaUI;
            h.Fill = Image("LunaFill", lunaUI, "BossBar");
        });

        at = new Vector3(200, 0, 100);
        // King Flo is built without Npc or BossManager, so he has no NPC_Navigation, aggression
        // trigger or BossFightManager. KingFloGate reaches him through the KingFlo component.
        flo = Obj("KingFlo", null, at.x, 0, at.z);
        flo.Add<CapsuleCollider>(c => { c.center = new Vector3(0, 1.5f, 0); c.height = 3; });
        flo.Add<NavMeshAgent>(a => a.stoppingDistance = 3);
        flo.Add<Animator>();
        flo.Audio();
        var body = Obj("KingFloBody", flo);
        body.Add<Animator>();
        body.Audio(2);
        Obj("Zepter", flo, 0.8f, 1.5f, 0.5f).Box(0.2f, 1.5f, 0.2f);
        var floUI = Ui("CanvasKingFloBar", null).Off();
        // Each hitbox is a trigger child 2 wide at height 1 with a DamageCollider of 20 whose
        // activeFlag starts false: the water hitbox 4.5 ahead, the melee one 2 ahead.
        DamageCollider Hitbox(string name, float z) =>
            Obj(name, flo, 0, 1, z).Trigger<BoxCollider>(2).gameObject.Add<DamageCollider>(d => { d.maxDamage = 20; d.activeFlag = false; });
        // The thrown apple is a kinematic prefab without gravity, with a small trigger box and its
        // own explosion prefab.
        var granate = Prefab("Reichsapfel");
        granate.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
        granate.Trigger<BoxCollider>(0.5f);
        granate.Add<ReichsapfelGranate>(r => r.ExplosionParticle = Particle("ReichsapfelExplosion"));
        var king = flo.Add<KingFlo>(k =>
        {
            k.MainAnim = flo.GetComponent<Animator>();
            k.BodyAnim = body.GetComponent<Animator>();
            k.Clips = new[] { Clip("FloLaugh", 2), Clip("FloShout", 1.5f) };
            // With flo as parent, the water effect is a child of the king, not a prefab.
            k.WaterAttack = Particle("FloWaterAttack", flo).GetComponent<ParticleSystem>();
            k.WaterAttackCollider = Hitbox("FloWaterCollider", 4.5f);
            k.AttackCollider = Hitbox("FloAttackCollider", 2);
            k.GranatePrefab = granate;
            k.MainUI = floUI;
            k.Fill = Image("KingFloFill", floUI, "BossBar");
        });
        var floGate = Obj("KingFloGate", null, at.x, 0, at.z - 15);
        floGate.Add<KingFloGate>(g =>
        {
            g.Fences = Obj("KingFloFences", floGate).Box(10, 4, 1);
            g.KingFloData = king;
        });
        Obj("Terrain", null, 200, -0.5f, 90).Add<TerrainCollider>();

        // Flo+ splashes every four seconds, as its idle clip's event would call it.
        var floPlus = Obj("Flo+", null, 210, 0, 110);
        floPlus.Add<Animator>(a => { a.speed = 0.25f; a.AddEvent(Animator.EntryState, 0.5f, "SplashAttack"); });
        floPlus.Add<NPC_FloPlus>(f =>
        {
            f.Body = Obj("FloPlusBody", floPlus);
            f.Body.Add<Animator>();
            f.WaterSplash = Particle("FloPlusSplash", floPlus).GetComponent<ParticleSystem>();
        });
    }
}
