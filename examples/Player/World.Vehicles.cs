/*
 * Builds the drivable vehicles and the machinery around them: the Haunebu with its cockpit canvas,
 * the submarine with two harbours, the bus with its fence and speed radar, the elevator, and the
 * Rahu model with its camera. Vehicles builds the moon trigger first, because each vehicle
 * controller receives moon, and builds the elevator last. The results go into static fields that
 * Stations and Manager read afterwards. Each vehicle follows the same pattern: a DrivingCamera, a
 * canvas that goes through Off, and a controller that receives the standard canvas and the main
 * camera alongside its own.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Scene 3: the Haunebu and the automatic flak in its path, the submarine with its harbour, the
/// bus with its fence and radar, the elevator and Rahu.
/// </summary>
static partial class World
{
    /// <summary>
    /// rahu starts Off under RahuBase. Both it and its camera are only passed on to the
    /// GameManager.
    /// </summary>
    static GameObject rahu, rahuCam;
    /// <summary>
    /// These are set while Vehicles runs and read later. Landmark and Manager read elevator;
    /// Manager reads submarine, bus and radar; each vehicle controller here reads moon.
    /// </summary>
    static ElevatorSystem elevator;
    static SubmarineControl submarine;
    static BusControl bus;
    static Radar radar;
    static SepticMoonLight moon;

    /// <summary>
    /// Creates a Camera object as a child of parent, offset y and z along the parent's local axes,
    /// and returns it after Off. Stations and the radar reuse it for views that aren't driven.
    /// </summary>
    static GameObject VehicleCamera(string name, GameObject parent, float y, float z)
    {
        var cam = Obj(name, parent, 0, y, z).Off();
        cam.Add<Camera>();
        return cam;
    }

    /// <summary>A vehicle's camera takes over as the main one, orbiting the vehicle.</summary>
    static GameObject DrivingCamera(string name, GameObject vehicle, float y, float z, float distance)
    {
        // The MainCamera tag, FlatCamera and BleedBehavior repeat what Build puts on the main
        // camera. Here FlatCamera also gets the vehicle as target and its own distance.
        var cam = VehicleCamera(name, vehicle, y, z).Tag("MainCamera");
        cam.Add<FlatCamera>(f => { f.target = vehicle.transform; f.distance = distance; });
        cam.Add<BleedBehavior>();
        return cam;
    }

    static void Vehicles()
    {
        // This is built before any vehicle, because Haunebu, Submarine and Bus each hand moon to
        // their controller. Moved later, they would receive null.
        var moonObject = Obj("SpetischerCollider", null, -80, 0, -80);
        moonObject.Trigger<BoxCollider>(10);
        moon = moonObject.Add<SepticMoonLight>();
        Haunebu();
        Submarine();
        Bus();
        Elevator();

        var rahuBase = Obj("RahuBase", null, 0, 0, 0);
        rahu = Obj("Rahu", rahuBase).Off();
        rahuCam = VehicleCamera("RahuCam", rahuBase, 2, -6);
        // The 128f and 1f keep the division in floats, giving about 0.502, 0.753 and 1. A plain
        // 128 / 255 would be integer division and give 0.
        rahuCam.GetComponent<Camera>().backgroundColor = new Color(128f / 255, 192f / 255, 1f);
    }

    static void Haunebu()
    {
        var haunebu = Obj("Haunebu", null, 0, 0, -100).Tag("Haunebu").Box(10, 4, 10);
        haunebu.Add<Rigidbody>(r => r.useGravity = false);
        var gear = Obj("LandingGear", haunebu, 0, -1, 0).Add<Animator>();
        var canvas = Ui("CanvasHaunebu", null).Off();
        // Gauge and Switch are local helpers that close over canvas. Each gauge image uses a
        // sprite with its own name, and each switch image also gets an audio source.
        RectTransform Gauge(string name) => Image(name, canvas, name).Rect();
        Image Switch(string name, string sprite)
        {
            var image = Image(name, canvas, sprite);
            image.gameObject.Audio(0.3f);
            return image;
        }
        // control is kept so HaunebuSound can be given the controller once it exists.
        var control = haunebu.Add<HaunebulControl>(h =>
        {
            h.LandingGear = gear;
            h.ExitPosition = Obj("HaunebuExit", haunebu, 7, 0, 0).transform;
            h.ExplosionPrefab = Particle("HaunebuExplosion");
            h.CrashPrefab = Particle("HaunebuCrash");
            h.CanvasStandard = canvasStandard;
            h.CanvasHaunebu = canvas;
            h.MainCamera = mainCamera;
            h.HaunebuCamera = DrivingCamera("HaunebuCamera", haunebu, 4, -15, 15);
            h.SoundEmitter = soundEmitter;
            h.CrashClips = new[] { Clip("Crash1", 1), Clip("Crash2", 1.5f) };
            h.MoonLight = moon;
        });
        // The engine source starts playing at build time.
        haunebu.Audio(3, true).Play();
        haunebu.Add<HaunebuSound>(s => s.Haunebul = control);
        canvas.Add<HaunebuUI>(u =>
        {
            u.HaunebuObj = haunebu;
            u.Horizon = Gauge("Horizon");
            u.Height = Gauge("HeightNeedle");
            u.Speed = Gauge("SpeedNeedle");
            u.Temp = Gauge("TempNeedle");
            u.Shields = Gauge("Shields");
            u.ImageTempAlert = Switch("TempAlert", "LightOff");
            u.ImageRadio = Switch("SwitchRadio", "SwitchOff");
            u.ImageLandingGear = Switch("SwitchLandingGear", "SwitchOff");
            // LightLanded is made with Image directly, so unlike the switches it gets no audio
            // source.
            u.ImageLanded = Image("LightLanded", canvas, "LightOff");
            u.ImageGravity = Switch("SwitchGravity", "SwitchOff");
            u.SwitchOn = Sprite("SwitchOn");
            u.SwitchOff = Sprite("SwitchOff");
            u.LightOn = Sprite("LightOn");
            u.LightOnGreen = Sprite("LightOnGreen");
            u.LightOff = Sprite("LightOff");
            u.AudioRadio = Obj("HaunebuRadio", haunebu).Audio(120, true);
        });
        canvas.Add<HaunebuCompassUI>(c =>
        {
            c.Haunebu = haunebu.transform;
            c.Compass = Image("HaunebuCompass", canvas, "Compass").Rect();
        });

        // The automatic flak stands at flight height in the Haunebu's path.
        AutomatikFlak("AutomatikFlak", 0, 76, -300);
    }

    /// <summary>Its barrel fires level: the elevation is an animation that nothing plays here.</summary>
    static void AutomatikFlak(string name, float x, float y, float z)
    {
        var flak = Obj(name, null, x, y, z);
        flak.Trigger<BoxCollider>(300);
        flak.Add<Animator>();
        var turret = Obj(name + "Turret", flak);
        flak.Add<AutomatikFlak>(a =>
        {
            a.Flak = turret.transform;
            // Kanone sits 1 unit ahead of the turret along its local z, so it turns with the
            // turret.
            a.Kanone = Obj("Kanone", turret, 0, 0, 1).transform;
            a.ShotParticle = Particle("FlakShot");
            a.HitParticle = Particle("FlakHit");
        });
    }

    static void Submarine()
    {
        // The hull's own collider sits at the keel; the flak aims at the target collider above it.
        var sub = Obj("Submarine", null, 422.5f, 69, 753.5f);
        sub.Add<BoxCollider>(b => { b.center = new Vector3(0, -1.5f, 0); b.size = new Vector3(1, 1, 4); });
        // A heading of -90 matches AnchorEuler[0], the left-harbour berth.
        sub.transform.eulerAngles = new Vector3(0, -90, 0);
        sub.Add<Animator>();
        sub.Audio(3, true);
        sub.Add<SubmarineAnchorData>(a =>
        {
            // Index 0 is the left harbour at (430, 760) and index 1 the right one at (-226, 959),
            // the same spots as the two harbour colliders below. The two headings differ by 180
            // degrees.
            a.AnchorPos = new[] { new Vector3(430, 69, 760), new Vector3(-226, 69, 959) };
            a.AnchorEuler = new[] { new Vector3(0, -90, 0), new Vector3(0, 90, 0) };
        });
        // The flak aims at a collider three levels below the controller.
        Obj("SubmarineTarget", Obj("Body", Obj("Hull", sub)), 0, 0, 0).Tag("Submarine").Box(3, 3, 18);

        // Each exit lies 4 units past its gangway along z: 764 to 768 on the left, 963 to 967 on
        // the right.
        var leftGangway = Obj("LeftGangway", null, 430, 69, 764);
        var rightGangway = Obj("RightGangway", null, -226, 69, 963);
        var leftExit = Obj("LeftExit", null, 430, 69, 768);
        var canvas = Ui("CanvasSubmarine", null).Off();
        var panel = Ui("SubmarinePanel", canvas);
        var anchor = Ui("AnchorButton", canvas).Off();
        Text("Text", anchor, "Anlegen");
        submarine = sub.Add<SubmarineControl>(s =>
        {
            s.AnchorButton = anchor;
            s.ExitTransform = leftExit.transform;
            // The left gangway is given as both Gangway and ResetGangway.
            s.Gangway = leftGangway;
            s.ResetGangway = leftGangway;
            s.SubmarineCamera = DrivingCamera("SubmarineCamera", sub, 5, -20, 20);
            s.MainCamera = mainCamera;
            s.CanvasStandard = canvasStandard;
            s.CanvasSubmarine = canvas;
            s.CrashSounds = new[] { Clip("SubmarineCrash", 2) };
            s.SoundEmitter = soundEmitter;
            // Two music sources meet here: Music is a new source on the submarine, and
            // BackgroundMusic is the scene's shared one.
            s.Music = Obj("SubmarineMusic", sub).Audio(120, true);
            s.BackgroundMusic = music;
            s.MoonLight = moon;
        });
        panel.Audio(0.5f);
        panel.Add<SubmarineUI>(u =>
        {
            u.Controller = submarine;
            u.DepthGaugeNeedle = Image("DepthNeedle", panel, "Needle").Rect();
            u.DepthRuderNeedle = Image("DepthRuderNeedle", panel, "Needle").Rect();
            u.SideRuderNeedle = Image("SideRuderNeedle", panel, "Needle").Rect();
            u.RPMNeedle = Image("RPMNeedle", panel, "Needle").Rect();
            u.MachineTelegraph = Image("MachineTelegraph", panel, "Telegraph").Rect();
            u.TextDezi = Text("TextDezi", panel, "0");
            u.TextEiner = Text("TextEiner", panel, "0");
        });

        // hulls and places are parallel tables. Row n of places is the local offset of hulls[n],
        // and n itself becomes ColliderType: Bottom 0, Front 1, Back 2, Top 3. Reordering one
        // table without the other moves the colliders.
        string[] hulls = { "BottomCollider", "FrontCollider", "BackCollider", "TopCollider" };
        float[,] places = { { 0, -2.5f, 0 }, { 0, 0, 10.5f }, { 0, 0, -10.5f }, { 0, 2.5f, 0 } };
        for (int type = 0; type < hulls.Length; type++)
        {
            // The offsets put bottom and top 2.5 below and above the origin, and front and back
            // 10.5 ahead and behind.
            var hull = Obj(hulls[type], sub, places[type, 0], places[type, 1], places[type, 2]);
            hull.Trigger<BoxCollider>(1);
            // t copies the loop variable for the closure.
            int t = type;
            hull.Add<SubmarineCollider>(c => { c.Submarine = submarine; c.ColliderType = t; });
        }
        Obj("Rock", null, 440, 60, 700).Box(3, 3, 3);
        // A second flak stands at sea height on the submarine's route.
        AutomatikFlak("HarbourFlak", 300, 69, 850);

        // The boarding trigger stands between the left gangway at z 764 and the left exit at z
        // 768.
        var boarding = Obj("SubmarineBoarding", null, 430, 69, 766);
        boarding.Trigger<BoxCollider>(2);
        boarding.Add<SubmarineBoardingTrigger>(b => b.Controller = submarine);
        // Harbour builds a trigger at y 69 and reads the submarine field. It can only be called
        // after SubmarineControl is assigned above.
        SubmarineHarbourCollider Harbour(string name, float x, float z, bool starting, GameObject gangway, GameObject exit)
        {
            var h = Obj(name, null, x, 69, z);
            h.Trigger<BoxCollider>(12);
            return h.Add<SubmarineHarbourCollider>(c =>
            {
                c.Controller = submarine;
                c.isStartingGangway = starting;
                c.Gangway = gangway;
                c.ExitTransorm = exit.transform;
            });
        }
        // Only the left harbour is the starting gangway, matching the left gangway and exit handed
        // to the controller.
        Harbour("LeftHarbourCollider", 430, 760, true, leftGangway, leftExit);
        Harbour("RightHarbourCollider", -226, 959, false, rightGangway, Obj("RightExit", null, -226, 69, 967));

        // The start trigger stands near the spawn, far from the harbours. It holds the submarine
        // object itself, not its controller.
        var start = Obj("SubmarineStartTrigger", null, 30, 0, -10);
        start.Trigger<BoxCollider>(2);
        start.Add<SubmarineStartTrigger>(s =>
        {
            s.Submarine = sub;
            // NWOGangway and NWOExit mirror the right gangway and exit 4 units further west. The
            // gangway goes through Off.
            s.NWOGangway = Obj("NWOGangway", null, -230, 69, 963).Off();
            s.NWOExitPos = Obj("NWOExit", null, -230, 69, 967).transform;
        });
    }

    static void Bus()
    {
        var busObject = Obj("BusPrefab", null, -100, 0, 50).Box(3, 3, 10);
        busObject.Add<RCC_CarControllerV3>();
        // Unity expects one active AudioListener and the main camera already has one, so this one
        // is added disabled.
        busObject.Add<AudioListener>(l => l.enabled = false);
        Obj("BusCollider", busObject, 0, 1.5f, 0).Box(3, 3, 10);
        var busCamera = DrivingCamera("BusCamera", busObject, 3, -10, 10);
        var canvas = Ui("CanvasBus", null).Off();
        var tacho = Ui("Tacho", canvas);
        tacho.Add<TachoGUI>(t => t.SpeedNeedle = Image("TachoNeedle", tacho, "Needle").Rect());
        // This Gauge is a different local function from the Haunebu one: it builds a Slider with
        // the given maxValue.
        Slider Gauge(string name, float max) => Ui(name, canvas).Add<Slider>(s => s.maxValue = max);

        var radarCanvas = Ui("CanvasRadar", null);
        var radarPanel = Ui("RadarPanel", radarCanvas).Off();
        var check = Ui("CheckButton", radarPanel);
        Text("Text", check, "OK");
        // The radar UI is built before BusControl because the bus takes it as RadarUI.
        var radarUI = radarCanvas.Add<RadarUI>(r =>
        {
            r.CanvasStandard = canvasStandard;
            r.MainPanel = radarPanel;
            r.RadarPhoto = Ui("RadarPhoto", radarPanel).Add<RawImage>();
            r.SpeedText = Text("RadarSpeed", radarPanel);
            r.NameText = Text("RadarName", radarPanel);
            r.CheckButton = check;
        });

        bus = busObject.Add<BusControl>(b =>
        {
            b.ExitPoint = Obj("BusExit", busObject, 3, 0, 0).transform;
            b.MainCamera = mainCamera;
            b.BusCamera = busCamera;
            b.CanvasMain = canvasStandard;
            b.CanvasBus = canvas;
            b.SliderFlatOBoost = Gauge("SliderFlatOBoost", 1);
            // freeEnergy starts at 400, the same value as SliderFreeEnergy's maxValue below.
            b.freeEnergy = 400;
            b.Glauboli = Text("BusGlauboli", canvas, "0");
            b.SliderFreeEnergy = Gauge("SliderFreeEnergy", 400);
            b.MoonLight = moon;
            b.RadarUI = radarUI;
        });

        var fence = Obj("HarbourFence", null, -100, 0, 150);
        fence.Trigger<BoxCollider>(10);
        fence.Add<BusCollider>(f =>
        {
            f.Explosion = Particle("FenceExplosion", fence).Off();
            // The two fence panels stand 3 units either side of the trigger's centre.
            f.Fences = new[] { Obj("Fence1", fence, -3, 0, 0).Box(3, 2, 0.2f), Obj("Fence2", fence, 3, 0, 0).Box(3, 2, 0.2f) };
        });

        var radarObject = Obj("Radar", null, -100, 0, 250);
        radarObject.Trigger<BoxCollider>(10);
        // radar gets its GM only in Manager, once the GameManager exists.
        radar = radarObject.Add<Radar>(r =>
        {
            r.Flash = Obj("RadarFlash", radarObject).Off();
            // VehicleCamera returns the GameObject; the radar keeps only its Camera component.
            r.RadarCamera = VehicleCamera("RadarCamera", radarObject, 2, 0).GetComponent<Camera>();
        });
    }

    static void Elevator()
    {
        // loadingScreen is a World field. It is built here and passed both to ElevatorSystem and,
        // in Manager, to FadeInGame. Only the inner object goes through Off.
        loadingScreen = Ui("LoadingScreen", Ui("CanvasLoading", null)).Off();
        Text("Text", loadingScreen, "Lädt...");
        var shaft = Obj("Elevator", null, 60, 0, -40);
        shaft.Audio(9);
        // Each door pair sits 2 units in front of the shaft at its floor's height, with its left
        // and right leaves as children.
        ElevatorDoors Doors(string name, float y)
        {
            var doors = Obj(name, shaft, 0, y, 2);
            doors.Audio(0.6f);
            return doors.Add<ElevatorDoors>(d => d.Doors = new[] { Obj(name + "Left", doors).transform, Obj(name + "Right", doors).transform });
        }
        var down = Doors("ElevatorDoorsDown", 0);
        var up = Doors("ElevatorDoorsUp", 50);
        ElevatorTrigger Trigger(string name, float y, ElevatorDoors doors, int after)
        {
            var t = Obj(name, shaft, 0, y, 0);
            t.Trigger<BoxCollider>(2);
            return t.Add<ElevatorTrigger>(e => { e.ElevatorDoors = doors; e.NewElevatorStatusAfterUse = after; });
        }
        // Index 0 is the bottom floor and 1 the top, in triggers, doors and teleport positions
        // alike. The down trigger sets status 2 after use and the up trigger sets 1.
        var triggers = new[] { Trigger("ElevatorTriggerDown", 0, down, 2), Trigger("ElevatorTriggerUp", 50, up, 1) };
        elevator = shaft.Add<ElevatorSystem>(e =>
        {
            // The teleport targets sit 3 units in front of the shaft at z -37, at heights 0 and
            // 50, the same as the doors.
            e.ElevatorTeleportPosition = new[] { new Vector3(60, 0, -37), new Vector3(60, 50, -37) };
            e.ElevatorDoors = new[] { down, up };
            e.ElevatorTriggers = triggers;
            e.LoadingScreen = loadingScreen;
        });
        // The triggers exist before the ElevatorSystem, so their ES back-reference can only be set
        // now.
        foreach (var t in triggers) t.ES = elevator;
    }
}
