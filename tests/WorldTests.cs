/*
 * Starts the game in scene 3 with the avatar stood up, then checks world behaviour through
 * scripted input and the objects it changes. WorldTest prepares that state in its constructor and
 * gives short accessors to the avatar, its information component, the game manager and text
 * fields. Each WorldCoreTests case drives the scene through Run commands, then asserts on
 * components, active flags and the saved prefs file. Some tests call Restart and load the scene
 * again to check what a fresh start restores. Other test classes build on WorldTest in the same
 * way.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Scene 3 after GameManager has started and the avatar has stood up.</summary>
public abstract class WorldTest : PlayerTest
{
    /// <summary>
    /// The model ID has to be set before loading. The 5.1 s wait covers the five-second start
    /// delay, Space stands the avatar up, and 1.2 s lets the fade-in finish.
    /// </summary>
    protected WorldTest(int model = 0)
    {
        StaticVar.modelID = model;
        Run("load 3", "wait 5.1", "press Space", "wait 1.2");
    }

    protected GameObject Avatar => Find("avatar");
    protected AvatarInformation Info => Avatar.GetComponent<AvatarInformation>();
    protected GameManager Manager => Get<GameManager>("GameManager");
    protected string Text(string name) => Get<Text>(name).text;
}

public class WorldCoreTests : WorldTest
{
    [Fact]
    public void ANewGameWaitsFiveSecondsThenSeatsTheAvatarAtTheSpawnUntilAKey()
    {
        // Begins again so the timing is measured from a fresh load rather than from the scene the
        // constructor prepared.
        Restart();
        // At 4.9 s the start delay has not run out: the manager is still disabled and no avatar
        // exists.
        Run("load 3", "wait 4.9");
        Assert.False(Get<GameManager>("GameManager").enabled);
        Assert.Null(Find("avatar"));
        Run("wait 0.3");
        Assert.Equal(100, Info.life);
        Assert.Same(Find("SpawnPoint").transform, Avatar.transform.parent);
        Assert.True(Avatar.GetComponent<Animator>().GetBool("sitting"));
        Assert.False(Avatar.GetComponent<CapsuleCollider>().enabled);
        // Even 30 s later the avatar stays seated and the fade-in stays up until a key is pressed.
        Run("wait 30");
        Assert.True(Find("CanvasFadeIn").activeSelf);
        Run("press Alpha9", "wait 0.1");
        Assert.False(Find("CanvasFadeIn").activeSelf);
        Assert.True(Find("CanvasStandard").activeSelf);
        Assert.False(Avatar.GetComponent<Animator>().GetBool("sitting"));
        Assert.True(Avatar.GetComponent<CapsuleCollider>().enabled);
    }

    [Fact]
    public void ANewGameStandsUpByItselfAfter44Seconds()
    {
        Restart();
        // The self-stand comes 44 s after the 5 s start delay, about 49 s after loading, so the
        // fade is still shown at 48 s and gone by 49.5 s.
        Run("load 3", "wait 48");
        Assert.True(Find("CanvasFadeIn").activeSelf);
        Run("wait 1.5");
        Assert.False(Find("CanvasFadeIn").activeSelf);
    }

    [Fact]
    public void QuitSavesTheGameAndTheNextStartRestoresIt()
    {
        Info.screws = 7;
        Info.dynamit = 2;
        Info.glauboli = 3;
        Info.life = 55;
        Info.Generator = true;
        Info.LoadWeapon(1);
        Avatar.transform.localPosition = new Vector3(12, 0, 8);
        Manager.GameTimer = 100;
        Run("quit");
        var saved = File.ReadAllLines(prefsFile).Select(l => l.Split('\t')[0]).ToArray();
        // Subset checks that every listed key is among the keys written to the prefs file; extra
        // saved keys are allowed.
        Assert.Subset(saved.ToHashSet(), new[] { "ModelID", "Screws", "GameTimer", "Life", "WeaponID", "Dynamit", "Generator", "Glauboli",
            "x", "y", "z", "xSensMouse", "ySensMouse", "zoomSensMouse", "yInvert", "volume", "musicVolume", "minimap", "Elevator" }.ToHashSet());

        Restart();
        // Set again as the constructor does, since this load does not go through it.
        StaticVar.modelID = 0;
        Run("load 3", "wait 5.1");
        Assert.Equal(7, Info.screws);
        Assert.Equal(2, Info.dynamit);
        Assert.Equal(3, Info.glauboli);
        Assert.Equal(55, Info.life);
        Assert.True(Info.Generator);
        Assert.Equal(1, Info.weaponID);
        Assert.Equal("SchultütePrefab(Clone)", Info.WeaponClone.name);
        Assert.Equal(new Vector3(12, 0, 8), Avatar.transform.localPosition);
        // The saved GameTimer of 100 s is shown as 00:01:40.
        Assert.Equal("00:01:40", Text("TextTimer"));
        // A restored game fades in by itself without a key press.
        Run("wait 1.2");
        Assert.False(Find("CanvasFadeIn").activeSelf);
    }

    [Fact]
    public void ADeadSaveRestartsAtTheRespawnPointWithFullLifeAndNoItems()
    {
        Info.dynamit = 2;
        Info.life = 0;
        Run("quit");
        Restart();
        Run("load 3", "wait 5.1");
        Assert.Equal(100, Info.life);
        Assert.Equal(0, Info.dynamit);
        // Saving with zero life restores at the respawn point with life reset and dynamite
        // cleared.
        Assert.Equal(Find("RespawnPoint").transform.position, Avatar.transform.position);
    }

    [Fact]
    public void TheHudShowsLifeSchwurbelItemsLootAndTime()
    {
        Info.life = 40;
        Info.schwurbel = 50;
        Info.glauboli = 4;
        Info.dynamit = 1;
        Info.screws = 9;
        Info.Generator = true;
        Run("wait 0.74");
        Assert.Equal(58, Get<MaskSliderUI>("Ueberzeugung").value, 3);
        // The child's anchored y is the slider value minus 100: 58 - 100 = -42.
        Assert.Equal(-42, ((RectTransform)Find("Ueberzeugung").transform.GetChild(0)).anchoredPosition.y, 3);
        Assert.Equal(50, Info.schwurbel);
        // Schwurbel has not changed at 0.74 s but has risen by one after another 0.04 s.
        Run("wait 0.04");
        Assert.Equal(51, Info.schwurbel);
        Assert.Equal("4", Text("GlauboliAmmount"));
        Assert.Equal("1", Text("DynamitAmmount"));
        Assert.Equal("9", Text("TextLootStandard"));
        Assert.Equal("9", Text("TextLootFlak"));
        Assert.True(Find("ImgGenerator").activeSelf);
        Run("wait 60");
        // About 6.3 s in the constructor, 0.78 s here and 60 s more make roughly 67 s; the timer
        // excludes the 5 s start delay, so it reads 62 s.
        Assert.Equal("00:01:02", Text("TextTimer"));
    }

    [Fact]
    public void AxesKeysAndMouseMoveAndTurnTheAvatarAndTheCameraFollows()
    {
        var start = Avatar.transform.position;
        Run("axis Vertical 1", "wait 1", "axis Vertical 0");
        // One second at full forward input covers about 2 units.
        Assert.Equal(2, Vector3.Distance(start, Avatar.transform.position), 1);
        Run("axis Horizontal 1", "wait 1", "axis Horizontal 0");
        Assert.Equal(90, Avatar.transform.eulerAngles.y, 0);
        // The camera trails the avatar's 90 degree turn, so it is still between 60 and 90 degrees.
        Assert.InRange(Find("Main Camera").transform.eulerAngles.y, 60, 90);
        start = Avatar.transform.position;
        Run("press E", "hold E", "wait 0.5", "release E", "wait 0.1");
        // Facing +x after the turn, holding E moves the avatar toward -z, which is to its right.
        Assert.True(start.z - Avatar.transform.position.z > 0.5f);
        float yaw = Get<FlatCamera>("Main Camera").xDeg;
        Run("hold Mouse1", "axis \"Mouse X\" 1", "wait 0.5", "release Mouse1", "axis \"Mouse X\" 0");
        Assert.Equal(yaw + 100, Get<FlatCamera>("Main Camera").xDeg, 0);
        // One mouse-turn of half a second adds 100 degrees to the camera yaw, and the avatar
        // follows it to within about 4 degrees.
        Assert.Equal(yaw + 96, Avatar.transform.eulerAngles.y, 0);
        Run("axis Vertical 1", "press Space", "axis Vertical 0");
        // During the jump the collider is raised and gravity is off; after 0.8 s the collider is
        // back at its normal centre.
        Assert.Equal(new Vector3(0, 1.5f, 0), Avatar.GetComponent<CapsuleCollider>().center);
        Assert.False(Avatar.GetComponent<Rigidbody>().useGravity);
        Run("wait 0.8");
        Assert.Equal(new Vector3(0, 1, 0), Avatar.GetComponent<CapsuleCollider>().center);
        Avatar.GetComponent<AvatarController>().lockController = true;
        // The syringe item can still be used while movement is locked.
        Run("press Alpha3");
        Assert.True(Avatar.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("syringe"));
    }

    [Fact]
    public void TheCameraZoomsWithTheScrollWheelAndTheFlatlanderCameraOrbits()
    {
        // A local function so the distance is measured again after each step.
        float Distance() => Vector3.Distance(Find("Main Camera").transform.position, Info.CameraTargetingPostion.transform.position);
        float before = Distance();
        Run("axis \"Mouse ScrollWheel\" -1", "wait 0.5", "axis \"Mouse ScrollWheel\" 0", "wait 1");
        Assert.True(Distance() > before + 2);
        var flatlander = Get<FlatlanderCamera>("FlatlanderCamera");
        Run("hold Mouse1", "axis \"Mouse X\" 1", "wait 0.2", "release Mouse1", "axis \"Mouse X\" 0", "wait 2");
        // With mouse button 1 held, 0.2 s of Mouse X turns the flatlander camera to a yaw of 50
        // degrees.
        Assert.Equal(50, flatlander.transform.eulerAngles.y, 0);
        // Pressing W turns the avatar to the camera's yaw.
        Run("press W");
        Assert.Equal(50, Avatar.transform.eulerAngles.y, 0);
    }

    [Fact]
    public void SettingsChangeTheCameraVolumeAndMinimapAndComeBackOnTheNextStart()
    {
        Run("button PanelSettings ToogleSettingsMenu");
        Assert.True(Find("SettingsWindow").activeSelf);
        Run("button SliderXSens set_value 350", "button SliderYSens set_value 120", "button SliderZoomSens set_value 70.6",
            "button SliderVolume set_value 0.3", "button SliderMusicVolume set_value 0.9",
            "button PanelSettings ChangeYAxisDirection", "button PanelSettings ToggleMinimap");
        var flat = Get<FlatCamera>("Main Camera");
        Assert.Equal(350, flat.xSpeed);
        Assert.Equal(120, flat.ySpeed);
        Assert.Equal(0.9f, Get<AudioSource>("MusicEmitter").volume);
        // The zoom slider was set to 70.6 but the camera's zoom rate is 70, dropped to a whole
        // number rather than rounded up.
        Assert.Equal(70, flat.zoomRate);
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(-1, flat.yInvert);
        Assert.Equal("ButtonOn", Get<Image>("ButtonYInverse").sprite.name);
        Assert.False(Find("PanelMinimap").activeSelf);
        Assert.Equal("ButtonOff", Get<Image>("ButtonMinimap").sprite.name);
        Run("button PanelSettings FinishGame");
        Assert.True(player.Ended);

        Restart();
        // The settings are already back 0.1 s after loading, long before the five-second start
        // delay ends.
        Run("load 3", "wait 0.1");
        Assert.Equal(350, Get<FlatCamera>("Main Camera").xSpeed);
        Assert.Equal(-1, Get<FlatCamera>("Main Camera").yInvert);
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.Equal(70, Get<Slider>("SliderZoomSens").value);
        Assert.Equal(0.9f, Get<AudioSource>("MusicEmitter").volume);
        Assert.False(Find("PanelMinimap").activeSelf);
    }

    [Fact]
    public void TheMinimapTurnsWithTheAvatarAndKeepsItsCameraAbove()
    {
        Run("axis Horizontal 1", "wait 0.5", "axis Horizontal 0", "wait 0.1");
        var north = Find("NorthPoleTransform").transform.position - Avatar.transform.position;
        float angle = Vector3.SignedAngle(new Vector3(north.x, 0, north.z), Avatar.transform.forward, Vector3.up);
        // Half a second of turning at 90 degrees per second puts the avatar 45 degrees from north.
        Assert.Equal(45, angle, 0);
        Assert.Equal(45, Find("Minimap").transform.eulerAngles.z, 0);
        // The compass turns the opposite way to the minimap: 360 - 45 = 315.
        Assert.Equal(315, Find("Compass").transform.eulerAngles.z, 0);
        Assert.Equal(Avatar.transform.position + new Vector3(0, 500, 0), Find("MinimapCamera").transform.position);
    }

    [Fact]
    public void F12TogglesTheFrameRate()
    {
        Run("press F12", "wait 1");
        Assert.True(Find("FPSPanel").activeSelf);
        // The counter needs about a second before it shows a value.
        Assert.InRange(int.Parse(Text("FPSText")), 50, 51);
        Run("press F12");
        Assert.False(Find("FPSPanel").activeSelf);
    }

    [Fact]
    public void TheToDoListChecksFollowTheQuestFlags()
    {
        PlayerPrefs.SetInt("Yggi", 1);
        PlayerPrefs.SetInt("Gator", 9);
        Run("wait 0.1");
        // The check marks do not change while the list is closed, even though the Yggi flag is
        // set.
        Assert.False(Find("CheckYggi").activeSelf);
        Run("button PanelToDo ToggleMenuUI", "wait 0.1");
        Assert.True(Find("ToDoList").activeSelf);
        Assert.True(Find("CheckYggi").activeSelf);
        // A Gator value of 9 does not tick its box; the test sets it to 10 further down.
        Assert.False(Find("CheckGator").activeSelf);
        Assert.False(Find("CheckGlobus").activeSelf);
        PlayerPrefs.SetInt("Gator", 10);
        Run("wait 0.1");
        Assert.True(Find("CheckGator").activeSelf);
    }

    [Fact]
    public void TheBugReporterPanelLocksTheAvatarAndAShortReportOnlyCloses()
    {
        Run("press F11");
        Assert.True(Find("ButtonBugreport").activeSelf);
        Run("button Bugreporter OpenUI", "wait 0.1");
        Assert.True(Avatar.GetComponent<AvatarController>().lockControllerInputUI);
        var start = Avatar.transform.position;
        Run("axis Vertical 1", "wait 0.5", "axis Vertical 0");
        Assert.Equal(start, Avatar.transform.position);
        // "kaputt" is much shorter than the report that reaches the server in WebTests; here the
        // test only checks that the panel closes, the text is cleared and input is unlocked.
        Run("button BugDescription set_text kaputt", "button Bugreporter ReportBug", "wait 0.1");
        Assert.False(Find("BugreportPanel").activeSelf);
        Assert.Equal("", Text("BugDescription"));
        Assert.False(Avatar.GetComponent<AvatarController>().lockControllerInputUI);
    }
}
