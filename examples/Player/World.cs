/*
 * Entry point for building the world. Build first creates the shared objects the other builders
 * read: the sound emitter, spawn points, music, cameras and the standard canvas. It then builds
 * the HUD and panels, then items, NPCs, vehicles and stations, and finally Manager. Manager runs
 * last because it gathers into one GameManager the results that every earlier builder left in
 * static fields. Both the GameManager and the fade-in start disabled and are handed to a
 * GameManagerDelay object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Scene 3, the world. This part holds its core: the delayed GameManager with its spawn points,
/// cameras, music and the standard canvas (HUD, minimap, settings, to-do list, FPS counter, bug
/// reporter); the other parts add items, NPCs, vehicles and stations.
/// </summary>
static partial class World
{
    /// <summary>
    /// These are shared by all World parts. Each is set in Build or its helpers before any builder
    /// that reads it runs.
    /// </summary>
    static GameObject canvasStandard, mainCamera, spawn, respawn, soundEmitter, minimap, loadingScreen, bossfights;
    static AudioSource music;
    static GameObject[] models;
    static Sprite buttonOn, buttonOff;
    static ToDoUI toDoList;

    /// <summary>
    /// The fields set in the first lines are read by every later builder, and Manager must come
    /// after the builders whose fields it collects.
    /// </summary>
    public static void Build()
    {
        soundEmitter = SoundEmitter();
        models = Menu.Models();
        spawn = Obj("SpawnPoint", null, 0, 0, 0);
        respawn = Obj("RespawnPoint", null, 5, 0, 5);
        Obj("NorthPoleTransform", null, 0, 0, 1000);
        var musicObject = Obj("MusicEmitter");
        music = musicObject.Audio(180, true);
        music.Play();

        mainCamera = Obj("Main Camera", null, 0, 2, -4).Tag("MainCamera");
        mainCamera.Add<Camera>();
        // This FlatCamera gets no target, unlike the driving cameras, which set it to their
        // vehicle.
        mainCamera.Add<FlatCamera>(f => f.distance = 4);
        // This is the scene's active AudioListener; the bus adds its own listener disabled.
        mainCamera.Add<AudioListener>();
        mainCamera.Add<BleedBehavior>();
        var flatlander = Obj("FlatlanderCamera", null, 0, 3, -6);
        flatlander.Add<FlatlanderCamera>(f => f.lookAt = Obj("FlatlanderLookAt", null, 0, 1, 0).transform);

        buttonOn = Sprite("ButtonOn");
        buttonOff = Sprite("ButtonOff");
        canvasStandard = Ui("CanvasStandard", null);
        bossfights = Ui("CanvasBossfights", null);
        Hud();
        Panels();

        Items();
        Npcs();
        Vehicles();
        Stations();
        Manager();
    }

    /// <summary>
    /// Builds a mask-style bar. Fill sits inside Mask and takes its sprite from the bar's name plus
    /// Fill, so Bar("Ueberzeugung", ...) needs a sprite named UeberzeugungFill.
    /// </summary>
    static MaskSliderUI Bar(string name, GameObject parent)
    {
        var bar = Ui(name, parent);
        var mask = Image("Mask", bar);
        var fill = Image("Fill", mask.gameObject, name + "Fill");
        return bar.Add<MaskSliderUI>(m =>
        {
            m.Mask = mask.Rect();
            m.Fill = fill.Rect();
        });
    }

    static void Hud()
    {
        var panel = Ui("PanelMain", canvasStandard);
        var dynamite = Prefab("Dynamite");
        dynamite.Add<Dynamite>(d => d.ExplosionParticle = Particle("DynamiteExplosion"));
        var generator = Prefab("Schwurbelgenerator");
        generator.Add<Schwurbelgenerator>(g => g.Explosion = Particle("GeneratorExplosion"));
        var remove = Ui("ButtonRemove", panel).Off();
        Text("Text", remove, "X");
        panel.Add<MainMenuUI>(m =>
        {
            m.Ueberzeugung = Bar("Ueberzeugung", panel).gameObject;
            m.Geschwurbel = Bar("Geschwurbel", panel).gameObject;
            m.GlauboliAmmount = Text("GlauboliAmmount", panel, "0");
            m.DynamitAmmount = Text("DynamitAmmount", panel, "0");
            m.ImgGenerator = Image("ImgGenerator", panel, "Generator");
            m.ImgGenerator.gameObject.SetActive(false);
            m.ImageWeapon = Image("ImageWeapon", panel);
            m.ButtonRemove = remove;
            m.WhooshClip = Clip("Whoosh", 0.8f);
            m.Generator = generator;
            m.SoundEmitter = soundEmitter;
            m.Dynamite = dynamite;
        });
        // These two texts aren't kept in variables. Manager finds them again by name with
        // GameObject.Find, so the names must stay unique and the objects active, or Find returns
        // null and GetComponent throws.
        Text("TextLootStandard", canvasStandard, "0");
        Text("TextTimer", canvasStandard, "00:00:00");

        minimap = Ui("PanelMinimap", canvasStandard);
        minimap.Add<PanelMinimap>(p =>
        {
            // The minimap camera floats 500 above the origin.
            p.MinimapCamera = Obj("MinimapCamera", null, 0, 500, 0).transform;
            p.MinimapCamera.gameObject.Add<Camera>();
            p.Compass = Image("Compass", minimap, "Compass").Rect();
            p.Minimap = Image("Minimap", minimap, "Map").Rect();
        });
    }

    static void Panels()
    {
        var settings = Ui("PanelSettings", canvasStandard);
        var window = Ui("SettingsWindow", settings).Off();
        // value is set before the listener is added, so setting the start value doesn't call
        // changed.
        Slider Slide(string name, float min, float max, float value, UnityAction<float> changed) => Ui(name, window).Add<Slider>(s =>
        {
            s.minValue = min;
            s.maxValue = max;
            s.value = value;
            s.onValueChanged.AddListener(changed);
        });
        settings.Add<SettingsMenuUI>(s =>
        {
            s.musicEmitter = music;
            s.SettingsObj = window;
            // The lambdas capture s, the component being configured. Most ignore v, while the
            // music slider writes v straight into music.volume.
            s.xSensMouse = Slide("SliderXSens", 10, 500, 200, v => s.ChangeXSens());
            s.ySensMouse = Slide("SliderYSens", 10, 500, 200, v => s.ChangeYSens());
            s.zoomSensMouse = Slide("SliderZoomSens", 10, 100, 40, v => s.ChangeScrollSens());
            s.volume = Slide("SliderVolume", 0, 1, 1, v => s.ChangeVolume());
            s.musicVolume = Slide("SliderMusicVolume", 0, 1, 1, v => music.volume = v);
            s.buttonMouseYInverse = Image("ButtonYInverse", window, "ButtonOff");
            s.buttonMinimap = Image("ButtonMinimap", window, "ButtonOn");
            s.Minimap = minimap;
            s.buttonOn = buttonOn;
            s.buttonOff = buttonOff;
        });

        var toDo = Ui("PanelToDo", canvasStandard);
        var list = Ui("ToDoList", toDo).Off();
        // checks has 11 entries and the loop counts by checks.Length, so tasks needs at least 11
        // names. CheckUIs[n] is the tick for tasks[n].
        var checks = new GameObject[11];
        string[] tasks = { "Globus", "OnkelHarald", "Haunebu", "Yggi", "Van", "Luna", "Gator", "Hafen", "Winfin", "Eiswall", "KingFlo" };
        for (int i = 0; i < checks.Length; i++)
        {
            Text("Task" + tasks[i], list, tasks[i]);
            checks[i] = Image("Check" + tasks[i], list, "Check").gameObject.Off();
        }
        toDoList = toDo.Add<ToDoUI>(t =>
        {
            t.MenuUI = list;
            t.CheckUIs = checks;
        });

        var fps = Ui("FpsCounter", canvasStandard);
        var fpsPanel = Ui("FPSPanel", fps).Off();
        fps.Add<FpsCounter>(f =>
        {
            f.FPSCounter = fpsPanel;
            f.FPSText = Text("FPSText", fpsPanel);
        });

        var bugs = Ui("Bugreporter", canvasStandard);
        var bugButton = Ui("ButtonBugreport", bugs).Off();
        Text("Text", bugButton, "Fehler melden");
        var bugPanel = Ui("BugreportPanel", bugs).Off();
        bugs.Add<Bugreporter>(b =>
        {
            b.BugreporterButtonUI = bugButton;
            b.BugreporterUI = bugPanel;
            b.BugDescriptionText = Text("BugDescription", bugPanel);
        });

        var bossPanel = Ui("PanelBossfights", bossfights);
        var frame = Ui("BossfightFrame", bossPanel).Off();
        // There is one element per boss name, three in all.
        var elements = new GameObject[3];
        string[] bosses = { "Harald", "Hexchen", "KingFlo" };
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i] = Ui("Boss" + bosses[i], frame).Off();
            Image("Fill", elements[i], "BossBar");
        }
        bossPanel.Add<BossfightUI>(b =>
        {
            b.BossfightFrame = frame;
            b.BossElements = elements;
        });
    }

    static void Manager()
    {
        var fadeCanvas = Ui("CanvasFadeIn", null);
        var fadeImage = Image("FadeIn", fadeCanvas);
        // The fade image starts fully opaque black.
        fadeImage.color = new Color(0, 0, 0, 1);
        var opel = Obj("HansOpel", null, -1, 0, -2).Add<Rigidbody>(r => r.useGravity = false);
        var fadeIn = fadeImage.gameObject.Add<FadeInGame>(f =>
        {
            f.CanvasFadeIn = fadeCanvas;
            f.CanvasStandard = canvasStandard;
            f.LoadingScreen = loadingScreen;
            f.HansOpel = opel;
            f.TV = Obj("TV", null, 0, 1, 2).Add<UnityEngine.Video.VideoPlayer>();
        });
        // FadeInGame starts disabled, as does the GameManager below.
        fadeIn.enabled = false;

        var gm = Obj("GameManager").Add<GameManager>(g =>
        {
            g.SpawnPoint = spawn;
            g.RespawnPoint = respawn;
            g.MainCamera = mainCamera;
            g.Models = models;
            g.timerActive = true;
            g.TextTimer = GameObject.Find("TextTimer").GetComponent<Text>();
            g.Minimap = minimap;
            g.CanvasStandard = canvasStandard;
            g.TextLootStandard = GameObject.Find("TextLootStandard").GetComponent<Text>();
            g.musicEmitter = music;
        });
        // The remaining references come from the other parts and are set outside the callback; all
        // their builders have run by now.
        gm.TextLootFlak = lootFlak;
        gm.Rahu = rahu;
        gm.RahuCam = rahuCam;
        gm.ES = elevator;
        gm.Submarine = submarine;
        gm.Bus = bus;
        gm.Harald = harald;
        gm.Hexchen = hexchen;
        gm.Flo = flo;
        gm.enabled = false;
        // The radar, the to-do list and every character screen were built before the GameManager,
        // so their links to it, or to globus, can only be set here.
        radar.GM = gm;
        toDoList.event1 = globus;
        foreach (var screen in screens) screen.GameManager = gm;
        // GameManagerDelay is the only object given both disabled components.
        Obj("GameManagerDelay").Add<GameManagerDelay>(d =>
        {
            d.gm = gm;
            d.fadeIn = fadeIn;
        });
    }
}
