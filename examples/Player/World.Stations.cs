/*
 * Builds the scene's interactive stations: the flak the player mans and its three targets, the
 * telescope, the experiment stands, the two destroyable landmarks, the quest triggers, the finale
 * canvas, the character screens and loose props. Stations runs each builder in turn. Every builder
 * creates objects and hands them to its behaviour through an Add callback. Results that other
 * parts need are kept in static fields: Manager passes lootFlak and screens on to the GameManager,
 * and globus feeds both FinalUI here and the to-do list. Landmarks must run before Story, and the
 * whole method needs elevator set by Vehicles and music, soundEmitter, mainCamera and
 * canvasStandard set by Build beforehand.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static Build;

/// <summary>
/// Scene 3: the flak and its targets, the telescope, the experiments, the globe and the van to
/// blow up, the quest triggers, the finale, the character screens and the smaller props.
/// </summary>
static partial class World
{
    /// <summary>
    /// Loot counter on the flak canvas. It is kept only so that Manager can pass it to the
    /// GameManager as TextLootFlak.
    /// </summary>
    static Text lootFlak;
    static BossFightManager globusManager;
    /// <summary>
    /// The four character screens, filled by Story. Manager later gives each of them the
    /// GameManager.
    /// </summary>
    static CharacterChange[] screens;

    /// <summary>
    /// The order matters: Landmarks sets globus before Story hands it to FinalUI. Moved after
    /// Story, FinalUI.event1 would get null.
    /// </summary>
    static void Stations()
    {
        Flak();
        Telescope();
        Experiments();
        Landmarks();
        Story();
        Props();
    }

    static void Flak()
    {
        var flak = Obj("Flak", null, -20, 0, -40).Box(2, 2, 2);
        flak.Add<Animator>();
        var turret = Obj("FlakTurret", flak);
        var flakCam = VehicleCamera("FlakCam", turret, 3, 0);
        var canvas = Ui("CanvasFlak", null).Off();
        // Six bullet images on the flak canvas. The array goes to Flak as its Bullets.
        var bullets = new GameObject[6];
        for (int i = 0; i < bullets.Length; i++) bullets[i] = Image("Bullet" + i, canvas, "Bullet").gameObject;
        lootFlak = Text("TextLootFlak", canvas, "0");
        // FlakCam is a child of the turret, the same transform passed as FlakTransform. Any
        // rotation applied to FlakTransform therefore carries the camera with it.
        flak.Add<Flak>(f =>
        {
            f.Shot = Clip("FlakShot", 1);
            f.Click = Clip("FlakClick", 0.2f);
            f.Reload = Clip("FlakReload", 1.5f);
            f.SoundEmitter = soundEmitter;
            f.NonHit = Particle("FlakNonHit");
            f.SatilliteHit = Particle("FlakTargetHit");
            f.FlakCam = flakCam;
            f.Main = mainCamera.GetComponent<Camera>();
            f.FlakTransform = turret.transform;
            f.CanvasFlakUI = canvas;
            f.CanvasStandardUI = canvasStandard;
            f.Bullets = bullets;
        });

        // In its line of fire: north a satellite, east a plane, west a rocket.
        var satellit = Obj("Satellit", null, -20, 3, 0);
        // The 0.1 scale carries down to the SatellitBody child, so its 20-unit box ends up a tenth
        // as large in world space.
        satellit.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        satellit.Add<Satellit>();
        Obj("SatellitBody", satellit).Tag("Satellit").Box(20, 20, 20);
        Obj("Plane", null, 20, 3, -40).Tag("Plane").Box(4, 2, 4).Add<Plane>();
        var rocketAnim = Obj("RocketLauncher", null, -60, 0, -40).Add<Animator>();
        rocketAnim.SetBool("start", true);
        // The rocket is a separate object, not a child of the launcher. It reaches the launcher's
        // Animator only through anim.
        Obj("Rocket", null, -60, 3, -40).Tag("Rocket").Box(2, 6, 2).Add<Rocket>(r => r.anim = rocketAnim);
    }

    static void Telescope()
    {
        var p900 = Obj("P900", null, -20, 0, -60).Box(1, 2, 1);
        var canvas = Ui("CanvasTeleskop", null).Off();
        Image("TeleskopMask", canvas, "Teleskop");
        p900.Add<P900>(p =>
        {
            p.P900Cam = VehicleCamera("P900Cam", p900, 1.5f, 0);
            p.Main = mainCamera.GetComponent<Camera>();
            p.Normal = 1;
            // Shift binds tighter than |, so Wahrheit is 1 | 256 = 257, with bits 0 and 8 set.
            // Normal has bit 0 alone.
            p.Wahrheit = 1 | 1 << 8;
            // TeleskopBody sits at the P900's position but has no parent, so moving the P900
            // object doesn't move it.
            p.TeleskopTransfrom = Obj("TeleskopBody", null, -20, 0, -60).transform;
            p.CanvasTeleskop = canvas;
            p.CanvasStandardUI = canvasStandard;
        });
    }

    static void Experiments()
    {
        var experiment = Obj("Experiment", null, -40, 0, -60).Box(2, 2, 2);
        var canvas = Ui("CanvasExperiment", null).Off();
        Text("ExperimentText", canvas, "Escape: zurück");
        experiment.Add<ExperimentGeneral>(e =>
        {
            // Each experiment carries a flat view and a globe view. The flat one is left on and
            // the globe one goes through Off.
            e.FlatView = Obj("ExperimentFlat", experiment);
            e.GlobeView = Obj("ExperimentGlobe", experiment).Off();
            e.CanvasStandard = canvasStandard;
            e.CanvasExperiment = canvas;
            e.MainCam = mainCamera;
            // The experiment camera sits 2 up and 3 back along the stand's local axes.
            e.ExpCam = VehicleCamera("ExperimentCam", experiment, 2, -3);
        });

        var handle = Obj("GravitationHandle", null, -45, 1, -60).Box(0.3f, 0.3f, 0.3f);
        // The Animator is added before the component whose callback fetches it with GetComponent.
        // Reversed, Anim would be null.
        handle.Add<Animator>();
        handle.Add<ExperiementGravitationHandle>(h =>
        {
            h.Anim = handle.GetComponent<Animator>();
            h.MassSphere = Obj("MassSphere", null, -47, 1, -60).transform;
            h.Senkblei = Obj("Senkblei", null, -43, 2, -60).transform;
            h.MassText = Obj("MassText", null, -45, 2.5f, -60).Add<TextMesh>();
            h.audio = handle.Audio(5, true);
            h.Gravitation = Obj("SignGravitation", handle);
            h.Dichte = Obj("SignDichte", handle);
        });

        // ExperimentMain and ExperimentMondlicht repeat the flat/globe pair but get no camera or
        // canvas of their own.
        var main = Obj("ExperimentMain", null, -50, 0, -60);
        main.Add<ExperimentMain>(e =>
        {
            e.FlatView = Obj("MainFlat", main);
            e.GlobeView = Obj("MainGlobe", main).Off();
        });
        var moonlight = Obj("ExperimentMondlicht", null, -55, 0, -60);
        moonlight.Add<ExperimentMondlicht>(e =>
        {
            e.TempFlat = Obj("MondlichtFlat", moonlight);
            e.TempGlobe = Obj("MondlichtGlobe", moonlight).Off();
        });
    }

    static GlobusSprengung globus;

    /// <summary>
    /// Builds one destroyable landmark. It has intact, explosion and ruin stages as children (only
    /// the intact one left on), its own camera 10 up and 20 back, and a scrolling text on a
    /// separate canvas. isGlobe picks the text object's suffix (Harald for true, Luna for false)
    /// and is also passed to the component.
    /// </summary>
    static GlobusSprengung Landmark(string name, float x, float z, bool isGlobe, string text)
    {
        var landmark = Obj(name, null, x, 0, z).Box(4, 6, 4);
        // Only the text object goes through Off; its canvas stays as built.
        var laufschrift = Text("Laufschrift" + (isGlobe ? "Harald" : "Luna"), Ui("CanvasLaufschrift" + name, null), text).gameObject.Off();
        return landmark.Add<GlobusSprengung>(g =>
        {
            g.StanardCanvas = canvasStandard;
            g.IntaktObj = Obj(name + "Intakt", landmark);
            g.ExplosionObj = Obj(name + "Explosion", landmark).Off();
            g.RuinObj = Obj(name + "Ruin", landmark).Off();
            g.LaufschriftHarald = laufschrift;
            g.LaufschriftClip = Clip("Laufschrift", 43);
            // music.clip is read now, at build time, so StandardClip is whatever clip the music
            // source holds when this runs.
            g.StandardClip = music.clip;
            g.MusicEmitter = music;
            g.GlobusCamera = VehicleCamera(name + "Camera", landmark, 10, -20);
            g.ExplosionParticle = Particle(name + "Fire", landmark).Off();
            // elevator comes from Vehicles, which Build runs before Stations. In the other order,
            // ES would get null.
            g.ES = elevator;
            g.isGlobe = isGlobe;
        });
    }

    static void Landmarks()
    {
        // globus is read again by Story for FinalUI.event1 and by Manager for the to-do list.
        globus = Landmark("GlobusStatue", 300, 40, true, "Onkel Harald kommt!");
        globus.BFM = globusManager;
        // The van reuses Landmark with isGlobe false, then gets an extra Luna canvas that the
        // globe lacks.
        var van = Landmark("Destroyable Van", 330, -60, false, "Hexchen Luna ist erwacht!");
        van.CanvasLuna = Ui("CanvasLuna", null).Off();
        Text("LunaText", van.CanvasLuna, "Hexchen Luna");
    }

    static void Story()
    {
        string[] quests = { "Haunebu", "Hafen", "Eiswall" };
        for (int i = 0; i < quests.Length; i++)
        {
            // The triggers line up at x -120, 20 apart: z is -20, -40 and -60 for i = 0, 1 and 2.
            var quest = Obj("Quest" + quests[i], null, -120, 0, -20 - 20 * i);
            quest.Trigger<BoxCollider>(6);
            var text = Text("Laufschrift" + quests[i], Ui("CanvasQuest" + quests[i], null), quests[i]).gameObject.Off();
            // q holds a per-iteration copy. A for loop shares one i across iterations, so a lambda
            // capturing i, if run after the loop, would read 3 and index past quests.
            int q = i;
            quest.Add<QuestTrigger>(t =>
            {
                t.LaufschriftClip = Clip("QuestLaufschrift", 43);
                t.StandardClip = music.clip;
                t.MusicEmitter = music;
                t.LaufschriftQuest = text;
                t.CanvasStandard = canvasStandard;
                t.ActivationString = quests[q];
            });
        }

        var final = Ui("CanvasFinal", null);
        var highScore = Ui("HighScore", final).Off();
        final.Add<FinalUI>(f =>
        {
            f.StandardCanvas = canvasStandard;
            f.FadeOut = Image("FadeOut", final);
            // The fade image starts fully transparent and inactive.
            f.FadeOut.color = new Color(0, 0, 0, 0);
            f.FadeOut.gameObject.SetActive(false);
            f.HighScore = highScore;
            f.HighScoreText = Text("HighScoreList", highScore);
            f.TextName = Text("HighScoreName", highScore);
            f.TextTimer = Text("HighScoreTime", highScore);
            f.MovingText = Text("MovingText", final, "Ende").gameObject.Off();
            f.event1 = globus;
            f.FinalCLip = Clip("Final", 60);
            f.SoundEmitter = Obj("FinalSound", final).Audio();
        });

        screens = new CharacterChange[4];
        for (int id = 0; id < screens.Length; id++)
        {
            // The screens stand 3 apart along x, at 5, 8, 11 and 14, all at z -20.
            var screen = Obj("CharacterScreen" + id, null, 5 + 3 * id, 0, -20).Box(2, 2, 0.2f);
            screen.Audio(1);
            // i copies id for the closure, for the same reason as q above.
            int i = id;
            screens[i] = screen.Add<CharacterChange>(c =>
            {
                c.Player = screen.Add<VideoPlayer>();
                c.Rauschen = new VideoClip { name = "Rauschen" };
                // Menu.AvatarNames needs at least four entries, one per screen, or this index
                // throws.
                c.Avatar = new VideoClip { name = Menu.AvatarNames[i] };
                c.ModelID = i;
            });
        }
        // This can run only once the loop has filled screens. Each screen gets the GameObjects of
        // the other three, because FindAll drops the screen itself by reference.
        foreach (var screen in screens) screen.OtherPlayers = System.Array.ConvertAll(System.Array.FindAll(screens, s => s != screen), s => s.gameObject);
    }

    static void Props()
    {
        var door = Obj("Door", null, 30, 0, 20).Box(1, 2, 0.2f);
        door.Audio(1);
        door.Add<Door>(d => d.door = Obj("DoorLeaf", door));

        var house = Obj("House", null, 30, 0, 25);
        house.Trigger<BoxCollider>(6);
        // The interior is a child of the house and starts Off.
        house.Add<InteriorTrigger>(t => t.Interior = Obj("Interior", house).Off());

        var chemtrail = Obj("Chemtrail", null, 0, 60, 50);
        chemtrail.Add<TextMesh>();
        // The material colour is white at 0.4 alpha.
        chemtrail.Add<MeshRenderer>(r => r.material.color = new Color(1, 1, 1, 0.4f));
        chemtrail.Add<Chemtrail>(c => c.chemtrailsTexts = new[] { "Chemtrails", "Wach auf" });
        // The trigger stands on the ground at the chemtrail's x and z, 60 units below the text it
        // is linked to.
        var chemTrigger = Obj("ChemtrailTrigger", null, 0, 0, 50);
        chemTrigger.Trigger<BoxCollider>(8);
        chemTrigger.Add<ChemtrailTrigger>(t => t.chemtrail = chemtrail);

        var table = Obj("BallTisch", null, 35, 1, 0);
        var ball = Prefab("Ball");
        // The ball is a prefab given a gravity-free Rigidbody before BallTisch receives it.
        ball.Add<Rigidbody>(r => r.useGravity = false);
        table.Add<BallTisch>(b => b.Ball = ball);

        var sign = Obj("SignText", null, 5, 2, 8);
        sign.Add<TextMesh>(t => t.text = "Willkommen");
        sign.Add<MeshRenderer>();
        sign.Add<TextToCam>();

        var wheel = Obj("ExampleWheel", null, 38, 1, 5);
        wheel.Add<Rigidbody>(r => r.useGravity = false);
        wheel.Add<ExampleWheelController>(w =>
        {
            w.acceleration = 10;
            w.motionVectorRenderer = Obj("WheelMotion", wheel).Add<MeshRenderer>();
        });
        Shader.Register("Hidden/Post FX/Uber Shader");
        Shader.Register("Hidden/Post FX/Motion Blur");
    }
}
