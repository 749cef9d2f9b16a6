/*
 * Drives the stationary devices, story events and scene props with typed commands, then checks the
 * scene objects, components, PlayerPrefs flags and Info and Manager values they change. There is
 * one class each for the flak gun, the telescope, the gravity experiment, the story cutscenes and
 * quests, and the props such as the door, chemtrail, moving objects and material cache. Time moves
 * forward through "wait" commands, so each expected angle, field of view or count is the exercised
 * rate times the seconds waited. Saved outcomes are checked by quitting, restarting on the same
 * PlayerPrefs file and loading again.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.Video;
using Xunit;

public class FlakTests : WorldTest
{
    Flak Gun => Get<Flak>("Flak");
    /// <summary>
    /// Counts only active bullet objects, so a fired shot shows up as one fewer visible bullet
    /// while the array keeps its length.
    /// </summary>
    int Bullets => Array.FindAll(Gun.Bullets, b => b.activeSelf).Length;

    [Fact]
    public void TheFlakPaysScrewsForSatellitePlaneAndRocket()
    {
        // From 6 units away the click does not mount the gun, as the inactive FlakCam shows; the
        // later plain "goto Flak" is close enough.
        Run("goto Flak 6", "click Flak");
        Assert.False(Find("FlakCam").activeSelf);
        // The left click that mounts the gun fires no shot, and the cursor stays locked.
        Run("goto Flak", "hold Mouse0", "click Flak", "wait 0.1", "release Mouse0", "wait 0.1");
        Assert.True(Find("FlakCam").activeSelf);
        Assert.Equal(6, Bullets);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Get<Camera>("Main Camera").enabled);
        Assert.False(Get<AvatarController>("avatar").enabled);
        // With the starting aim the first shot hits the satellite, which is worth one screw and is
        // shrunk to zero scale rather than removed.
        Run("press Mouse0");
        Assert.Equal(1, Info.screws);
        Assert.Equal(5, Bullets);
        Assert.Equal(Vector3.zero, Find("Satellit").transform.localScale);
        // Turning right for 1.8 seconds brings the plane into the sights; hitting it adds one
        // screw and disables its collider.
        Run("axis \"Mouse X\" 1", "wait 1.8", "axis \"Mouse X\" 0", "press Mouse0");
        Assert.Equal(2, Info.screws);
        Assert.False(Get<BoxCollider>("Plane").enabled);
        // Turning left for 3.6 seconds, twice as long, swings past the starting aim to the rocket
        // launcher, which is worth two screws (2 → 4) and clears its "start" animator flag.
        Run("axis \"Mouse X\" -1", "wait 3.6", "axis \"Mouse X\" 0", "press Mouse0");
        Assert.Equal(4, Info.screws);
        Assert.False(Get<Animator>("RocketLauncher").GetBool("start"));
        // Escape dismounts and gives the view, movement and the standard HUD back to the avatar.
        Run("press Escape");
        Assert.True(Get<Camera>("Main Camera").enabled);
        Assert.True(Get<AvatarController>("avatar").enabled);
        Assert.True(Find("CanvasStandard").activeSelf);
    }

    [Fact]
    public void SixShotsThenAScrewReloadsAndScrewsStayBelow100()
    {
        Run("goto Flak", "click Flak", "wait 0.1");
        // Of seven presses, the first six empty the magazine and the first of those hits the
        // satellite for one screw; the seventh finds no bullet and changes nothing.
        for (int i = 0; i < 7; i++) Run("press Mouse0");
        Assert.Equal(0, Gun.availableBullets);
        Assert.Equal(1, Info.screws);
        // Alpha1 reloads all six bullets for one screw (1 → 0).
        Run("press Alpha1");
        Assert.Equal(6, Gun.availableBullets);
        Assert.Equal(0, Info.screws);
        Assert.Equal(6, Bullets);
        // A second reload with no screws leaves the count at 0 instead of going negative.
        Run("press Alpha1");
        Assert.Equal(0, Info.screws);
        // From 98, a rocket hit worth two would reach 100, but the count is held at 99.
        Info.screws = 98;
        // A net left turn of 1.8 seconds from the starting aim reaches the rocket launcher, the
        // same net turn as +1.8 then -3.6 in the previous test.
        Run("axis \"Mouse X\" -1", "wait 1.8", "axis \"Mouse X\" 0", "press Mouse0");
        Assert.Equal(99, Info.screws);
    }
}

public class TelescopeTests : WorldTest
{
    [Fact]
    public void TheTelescopeZoomsLooksAndShowsTheTruth()
    {
        var cam = Get<Camera>("P900Cam");
        Run("goto P900", "click P900");
        Assert.True(cam.gameObject.activeSelf);
        Assert.True(Find("CanvasTeleskop").activeSelf);
        // Scrolling down for 0.7 seconds zooms in to the narrow limit of 1 degree.
        Run("axis \"Mouse ScrollWheel\" -1", "wait 0.7", "axis \"Mouse ScrollWheel\" 0");
        Assert.Equal(1, cam.fieldOfView);
        // One second of scrolling up widens the view by 100 degrees (1 → 101); a second more would
        // give 201 but stops at the 110 limit.
        Run("axis \"Mouse ScrollWheel\" 1", "wait 1", "axis \"Mouse ScrollWheel\" 0");
        Assert.Equal(101, cam.fieldOfView);
        Run("axis \"Mouse ScrollWheel\" 1", "wait 1", "axis \"Mouse ScrollWheel\" 0");
        Assert.Equal(110, cam.fieldOfView);
        // One second of Mouse Y pitches the mount to -60 degrees, which eulerAngles reports
        // wrapped as 300.
        Run("axis \"Mouse Y\" 1", "wait 1", "axis \"Mouse Y\" 0");
        Assert.Equal(300, Find("P900").transform.eulerAngles.x, 1);
        Run("axis \"Mouse X\" 1", "wait 0.1", "axis \"Mouse X\" 0");
        // A sideways turn also turns the body, so its yaw matches the mount's.
        Assert.Equal(Find("P900").transform.eulerAngles.y, Find("TeleskopBody").transform.eulerAngles.y, 1);
        // The view starts on layer 0 alone (mask 1); Alpha1 adds layer 8 (1 | 256 = 257), and
        // pressing it again removes that layer.
        Assert.Equal(1, cam.cullingMask);
        Run("press Alpha1");
        Assert.Equal(1 | 1 << 8, cam.cullingMask);
        Run("press Alpha1");
        Assert.Equal(1, cam.cullingMask);
        Run("press Escape");
        Assert.False(cam.gameObject.activeSelf);
        Assert.True(Get<AvatarController>("avatar").enabled);
    }
}

public class ExperimentTests : WorldTest
{
    [Fact]
    public void TheExperimentsShowTheGlobeAtLowLife()
    {
        // No goto is needed, so the experiment is clickable from the starting position.
        Run("click Experiment");
        Assert.True(Find("ExperimentCam").activeSelf);
        Assert.True(Find("CanvasExperiment").activeSelf);
        Run("wait 0.1");
        Assert.True(Find("ExperimentGlobe").activeSelf);
        // At the starting life, leaving shows the Flat variants of the experiment, the main object
        // and Mondlicht.
        Run("press Escape");
        Assert.True(Find("ExperimentFlat").activeSelf);
        Assert.True(Find("Main Camera").activeSelf);
        Assert.True(Find("MainFlat").activeSelf);
        Assert.True(Find("MondlichtFlat").activeSelf);
        // Lowering life to 50 swaps each Flat object checked here for its Globe counterpart within
        // 0.1 seconds.
        Info.life = 50;
        Run("wait 0.1");
        Assert.True(Find("ExperimentGlobe").activeSelf);
        Assert.True(Find("MainGlobe").activeSelf);
        Assert.False(Find("MainFlat").activeSelf);
        Assert.True(Find("MondlichtGlobe").activeSelf);
        Assert.False(Find("MondlichtFlat").activeSelf);
    }

    [Fact]
    public void TheHandleSetsTheMassAndThePlumbFollowsInGlobeMode()
    {
        // Holding the handle locks the FlatCamera, so mouse motion drags the handle instead of the
        // view.
        Run("mousedown GravitationHandle");
        Assert.True(Get<FlatCamera>("Main Camera").lockCamera);
        // 0.3 seconds of Mouse X moves the handle to 0.5; the extra 0.1 second lets the sphere,
        // text, sound and plumb catch up.
        Run("axis \"Mouse X\" 1", "wait 0.3", "axis \"Mouse X\" 0", "wait 0.1");
        var handle = Get<ExperiementGravitationHandle>("GravitationHandle");
        Assert.Equal(0.5f, handle.currentX, 2);
        // The sphere scale is 0.014 × handle × 6371: 0.014 × 0.5 × 6371 = 44.597, compared at zero
        // decimals as 45.
        Assert.Equal(0.014f * 0.5f * 6371, Find("MassSphere").transform.localScale.x, 0);
        Assert.StartsWith("74", Get<TextMesh>("MassText").text);
        Assert.Equal(27, Get<TextMesh>("MassText").text.Length);
        // The handle's sound volume equals its position.
        Assert.Equal(0.5f, Get<AudioSource>("GravitationHandle").volume, 2);
        // In flat mode the plumb hangs straight and the density sign shows.
        Assert.Equal(0, Find("Senkblei").transform.localEulerAngles.z);
        Assert.True(Find("SignDichte").activeSelf);
        // At life 40 the globe mode tilts the plumb by between 0.1 and 89 degrees, and the
        // gravitation sign shows instead.
        Info.life = 40;
        Run("wait 0.1");
        Assert.InRange(Find("Senkblei").transform.localEulerAngles.z, 0.1f, 89);
        Assert.True(Find("SignGravitation").activeSelf);
        // At the leftmost position there is no sphere and the plumb hangs straight.
        Run("axis \"Mouse X\" -1", "wait 0.5", "axis \"Mouse X\" 0");
        Assert.Equal(0, Find("Senkblei").transform.localEulerAngles.z);
        Run("mouseup GravitationHandle");
        Assert.False(Get<FlatCamera>("Main Camera").lockCamera);
    }
}

public class StoryTests : WorldTest
{
    [Fact]
    public void TheGlobeBlastShowsItsCameraLeavesRuinsAndBringsHarald()
    {
        // The aggression trigger is entered within 5 units of the statue before SwitchOnCamera
        // starts the blast directly.
        Run("goto GlobusStatue 5", "enter Enemy1Aggression");
        Get<GlobusSprengung>("GlobusStatue").SwitchOnCamera();
        // While the cutscene runs, the avatar is untagged, the statue camera takes the view and
        // the standard HUD is hidden.
        Assert.Equal("Untagged", Avatar.tag);
        Assert.True(Find("GlobusStatueCamera").activeSelf);
        Assert.False(Find("CanvasStandard").activeSelf);
        // After two seconds the GlobusDestroyed flag is saved, the intact statue is destroyed so
        // Find returns null, and the ruin shows.
        Run("wait 2");
        Assert.Equal(1, PlayerPrefs.GetInt("GlobusDestroyed"));
        Assert.True(Find("GlobusStatueRuin").activeSelf);
        Assert.Null(Find("GlobusStatueIntakt"));
        // At 7 seconds the statue camera ends and the Harald text runs with the Laufschrift clip;
        // 43 seconds later HaraldCam takes over, and 15 after that the avatar is tagged again.
        Run("wait 5");
        Assert.False(Find("GlobusStatueCamera").activeSelf);
        Assert.True(Find("LaufschriftHarald").activeSelf);
        Assert.Equal("Laufschrift", Get<AudioSource>("MusicEmitter").clip.name);
        Run("wait 43");
        Assert.True(Find("HaraldCam").activeSelf);
        Run("wait 15");
        Assert.Equal("LocalAvatar", Avatar.tag);
        // Blasting the ruins again plays nothing and leaves the avatar tagged.
        Get<GlobusSprengung>("GlobusStatue").SwitchOnCamera();
        Assert.Equal("LocalAvatar", Avatar.tag);
        // After a quit and a restart on the same PlayerPrefs file, loading builds the ruin from
        // the saved flag, not the intact statue.
        Run("quit");
        Restart();
        Run("load 3", "wait 0.1");
        Assert.Null(Find("GlobusStatueIntakt"));
        Assert.True(Find("GlobusStatueRuin").activeSelf);
    }

    [Fact]
    public void TheVanBlastShowsLunaAndOpensTheElevator()
    {
        // The van blast needs no trigger; 50 seconds later its flag is saved, the Luna canvas
        // shows and the elevator status is 1, the value ElevatorTests sets by hand to open the
        // lower doors.
        Get<GlobusSprengung>("Destroyable Van").SwitchOnCamera();
        Run("wait 50");
        Assert.Equal(1, PlayerPrefs.GetInt("VanDestroyed"));
        Assert.True(Find("CanvasLuna").activeSelf);
        Assert.Equal(1, Get<ElevatorSystem>("Elevator").ElevatorStatus);
        Run("wait 10");
        Assert.False(Find("CanvasLuna").activeSelf);
        Assert.True(Find("CanvasStandard").activeSelf);
    }

    [Fact]
    public void AQuestTriggerFiresOncePerSave()
    {
        // The first entry saves the Hafen flag and runs its text, with the standard HUD hidden for
        // about 43 seconds.
        Run("enter QuestHafen");
        Assert.Equal(1, PlayerPrefs.GetInt("Hafen"));
        Assert.True(Find("LaufschriftHafen").activeSelf);
        Assert.False(Find("CanvasStandard").activeSelf);
        Run("wait 43");
        Assert.False(Find("LaufschriftHafen").activeSelf);
        Assert.True(Find("CanvasStandard").activeSelf);
        // Because the flag is saved, a second entry shows nothing.
        Run("enter QuestHafen");
        Assert.False(Find("LaufschriftHafen").activeSelf);
    }

    [Fact]
    public void WithEveryFlagSetTheFinaleShowsTheHighScorePanelWithThePlayTime()
    {
        // Every story flag is set and Gator is set to 10, but Luna is cleared before the load and
        // set again only 6.2 seconds after it.
        foreach (var flag in new[] { "GlobusDestroyed", "OnkelHarald", "Haunebu", "Yggi", "VanDestroyed", "Luna", "Hafen", "Winfin", "Eiswall", "KingFlo" })
            PlayerPrefs.SetInt(flag, 1);
        PlayerPrefs.SetInt("Gator", 10);
        PlayerPrefs.SetInt("Luna", 0);
        Run("quit");
        Restart();
        Run("load 3", "wait 6.2");
        PlayerPrefs.SetInt("Luna", 1);
        // The timer is set to 3725 seconds; adding the 106.1 seconds waited afterwards gives about
        // 3831 seconds, which is 1 h 3 min 51 s, so only "01:03:" is asserted.
        Manager.GameTimer = 3725;
        // 59 seconds after Luna is set the HUD still shows; by 60.1 seconds it is hidden, and a
        // second later the moving text and the final clip start.
        Run("wait 59");
        Assert.True(Find("CanvasStandard").activeSelf);
        Run("wait 1.1");
        Assert.False(Find("CanvasStandard").activeSelf);
        Run("wait 1");
        Assert.True(Find("MovingText").activeSelf);
        Assert.Equal("Final", Get<AudioSource>("FinalSound").clip.name);
        Run("wait 45");
        Assert.True(Find("HighScore").activeSelf);
        Assert.StartsWith("Deine Spielzeit: 01:03:", Get<UnityEngine.UI.Text>("HighScoreTime").text);
    }

    [Fact]
    public void ACharacterScreenSwapsTheModelAndKeepsItsItems()
    {
        // Items, life and weapon are set before the swap so the test can check that they carry
        // over.
        Info.dynamit = 3;
        Info.glauboli = 2;
        Info.life = 70;
        Info.LoadWeapon(1);
        Run("wait 0.5");
        Assert.Equal("Rauschen", Get<VideoPlayer>("CharacterScreen0").clip.name);
        // Neither click zooms: the field of view stays 60 after clicking screen 0 from 2 units and
        // screen 2 from 4 units.
        Run("goto CharacterScreen0 2", "click CharacterScreen0", "goto CharacterScreen2 4", "click CharacterScreen2", "wait 1");
        Assert.Equal(60, Camera.main.fieldOfView);
        // The screens zoom at their script's 10 degrees a second.
        Run("goto CharacterScreen2 2", "click CharacterScreen2", "wait 1");
        Assert.InRange(Camera.main.fieldOfView, 45, 55);
        // After 5.1 more seconds the swap is done: model 2, named Naddl, with the items, life and
        // weapon kept, and GameTimer between 300 and 310.
        Run("wait 5.1");
        Assert.Equal("Naddl", Info.AvatarName);
        Assert.Equal(2, StaticVar.modelID);
        Assert.Equal(3, Info.dynamit);
        Assert.Equal(2, Info.glauboli);
        Assert.Equal(70, Info.life);
        Assert.Equal(1, Info.weaponID);
        Assert.InRange(Manager.GameTimer, 300, 310);
        Assert.Same(Avatar, Manager.ModelInstance);
        // The chosen screen now shows the Rauschen clip, and screen 0 takes a character clip.
        Assert.Equal("Rauschen", Get<VideoPlayer>("CharacterScreen2").clip.name);
        Assert.Equal("Vae lium", Get<VideoPlayer>("CharacterScreen0").clip.name);
        Run("wait 6");
        Assert.Equal(60, Camera.main.fieldOfView);
    }
}

public class PropTests : WorldTest
{
    [Fact]
    public void TheDoorSwingsOpenAndBackAndTheInteriorShowsInside()
    {
        // The door turns 10 degrees a second, so 5 seconds give -50; it stops near -95 by 10
        // seconds, and a second click swings it back to 0 within 10 more.
        Run("click Door", "wait 5");
        Assert.Equal(-50, Get<Door>("Door").currentAngle, 0);
        Run("wait 5");
        Assert.InRange(Get<Door>("Door").currentAngle, -95.2f, -95);
        Run("click Door", "wait 10");
        Assert.InRange(Get<Door>("Door").currentAngle, 0, 0.2f);
        // The interior shows only while the avatar is inside the House trigger.
        Run("enter House");
        Assert.True(Find("Interior").activeSelf);
        Run("exit House");
        Assert.False(Find("Interior").activeSelf);
    }

    [Fact]
    public void TheChemtrailIsWrittenLetterByLetterThenFades()
    {
        var text = Get<TextMesh>("Chemtrail");
        // The expected text is read at the current chemtrailID before anything is written.
        var chosen = Get<Chemtrail>("Chemtrail").chemtrailsTexts[Get<Chemtrail>("Chemtrail").chemtrailID];
        Run("wait 1");
        Assert.Equal("", text.text);
        // Enemy1 entering the trigger starts the writing, and 1.1 seconds later the first three
        // characters show.
        Run("enter ChemtrailTrigger Enemy1", "wait 1.1");
        Assert.Equal(chosen.Substring(0, 3), text.text);
        // Waiting half a second per character leaves time for the whole string.
        Run("wait " + (0.5f * chosen.Length));
        Assert.Equal(chosen, text.text);
        // Two seconds after it is finished the text clears, and the material alpha stays at 0.4.
        Run("wait 2");
        Assert.Equal("", text.text);
        Assert.Equal(0.4f, Get<MeshRenderer>("Chemtrail").material.color.a, 2);
    }

    [Fact]
    public void MovingPropsSatelliteBallSignAndWheel()
    {
        float spin = Find("Satellit").transform.localEulerAngles.y;
        Run("wait 1");
        // The satellite spins 10 degrees a second; the modulo handles the wrap, so 355 becomes 5.
        Assert.Equal((spin + 10) % 360, Find("Satellit").transform.localEulerAngles.y, 0);
        var ball = Find("Ball(Clone)");
        // A spawned ball moves at speed 2 and is destroyed within 3.3 seconds, and Unity's bool
        // check on the destroyed object is false; by then a new Ball(Clone) has spawned.
        Assert.Equal(2, ball.GetComponent<Rigidbody>().velocity.magnitude, 2);
        Run("wait 3.3");
        Assert.False(ball);
        Assert.NotNull(Find("Ball(Clone)"));
        // Nearby, the sign copies the camera rotation and is opaque; from the Haunebu it fades to
        // alpha 0.
        Assert.Equal(Camera.main.transform.eulerAngles, Find("SignText").transform.eulerAngles);
        Assert.Equal(1, Get<MeshRenderer>("SignText").material.color.a);
        Run("goto Haunebu", "wait 1");
        Assert.Equal(0, Get<MeshRenderer>("SignText").material.color.a);
        // One second of UpArrow spins the wheel at -10 about x and sets its motion amount to 0.1.
        Run("hold UpArrow", "wait 1", "release UpArrow");
        Assert.Equal(-10, Get<Rigidbody>("ExampleWheel").angularVelocity.x, 1);
        Assert.Equal(0.1f, Get<MeshRenderer>("WheelMotion").material.GetFloat(Shader.PropertyToID("_MotionAmount")), 2);
    }

    [Fact]
    public void TheMaterialFactoryCachesRegisteredShadersAndRejectsMissingOnes()
    {
        var factory = new MaterialFactory();
        // The first Get builds a material named after the shader, the second returns the cached
        // one, and an unregistered name throws ArgumentException.
        var material = factory.Get("Hidden/Post FX/Uber Shader");
        Assert.Equal("PostFX - Uber Shader", material.name);
        Assert.Same(material, factory.Get("Hidden/Post FX/Uber Shader"));
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));
        // Dispose destroys the cached material, which is only seen after a frame has passed; Get
        // then builds a new one.
        factory.Dispose();
        Run("wait 0.1");
        Assert.False(material);
        Assert.NotSame(material, factory.Get("Hidden/Post FX/Uber Shader"));
    }
}
