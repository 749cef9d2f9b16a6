/*
 * Boards and drives the Haunebu, submarine and bus, runs the elevator and the Rahu transport, then
 * checks the positions, speeds, life values, cameras and HUD state they leave. Boarding any of the
 * three vehicles hides the avatar and makes the vehicle's camera Camera.main; leaving puts the
 * avatar at an exit point again. Hit damage is checked as a range spanning the possible number of
 * hits and damage per hit. The elevator status is checked after a quit and a restart on the same
 * PlayerPrefs file.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HaunebuTests : WorldTest
{
    HaunebulControl Haunebu => Get<HaunebulControl>("Haunebu");
    HaunebuUI Gauges => Get<HaunebuUI>("CanvasHaunebu");

    /// <summary>
    /// 6 units is within the boarding reach; 9 units is not.
    /// </summary>
    void Board() => Run("goto Haunebu 6", "click Haunebu");

    [Fact]
    public void TheHaunebuIsBoardedWithinEightAndFliesByThrottleHeightAndBank()
    {
        Run("goto Haunebu 9", "click Haunebu");
        Assert.False(Haunebu.isBoarded);
        Board();
        Assert.True(Haunebu.isBoarded);
        Assert.False(Avatar.activeSelf);
        // The hidden avatar is parented to the Haunebu so it travels with the craft.
        Assert.Same(Find("Haunebu").transform, Avatar.transform.parent);
        Assert.True(Find("CanvasHaunebu").activeSelf);
        Assert.Equal("HaunebuCamera", Camera.main.name);
        // Two seconds of Q give speed 30 (15 a second) and height 75, an engine pitch of 0.7 and
        // the speed needle at -162 degrees, read back wrapped as 198.
        Run("hold Q", "wait 2", "release Q");
        Assert.Equal(30, Haunebu.Speed);
        Assert.Equal(75, Find("Haunebu").transform.position.y, 2);
        Assert.Equal(0.7f, Get<AudioSource>("Haunebu").pitch, 3);
        Assert.True(Get<AudioSource>("Haunebu").isPlaying);
        Assert.Equal(360 - 162, Find("SpeedNeedle").transform.localEulerAngles.z, 1);
        // Toggling once raises the gear (sprite SwitchOn); two more seconds of Q then reach speed
        // 60.
        Run("button CanvasHaunebu ToggleLandingGear", "hold Q", "wait 2", "release Q");
        Assert.Equal(60, Haunebu.Speed);
        Assert.Equal("SwitchOn", Get<Image>("SwitchLandingGear").sprite.name);
        // Vertical -1 for one second climbs above height 100.
        Run("axis Vertical -1", "wait 1", "axis Vertical 0");
        Assert.True(Find("Haunebu").transform.position.y > 100);
        // Horizontal 1 banks to zRot -45 within half a second, and the bank turns the yaw past 10
        // degrees.
        Run("axis Horizontal 1", "wait 0.5");
        Assert.Equal(-45, Haunebu.zRot, 1);
        Assert.True(Find("Haunebu").transform.eulerAngles.y > 10);
        Run("axis Horizontal 0", "button CanvasHaunebu ToggleRadio");
        Assert.True(Get<AudioSource>("HaunebuRadio").isPlaying);
        Run("button CanvasHaunebu ToggleGravity");
        Assert.True(Get<Rigidbody>("Haunebu").useGravity);
        Assert.Equal("SwitchOn", Get<Image>("SwitchGravity").sprite.name);
    }

    [Fact]
    public void ExitNeedsAStandstillWithTheGearDown()
    {
        Board();
        // Exit is refused while the craft still moves after half a second of Q.
        Run("hold Q", "wait 0.5", "release Q", "button Haunebu ExitHaunebul");
        Assert.True(Haunebu.isBoarded);
        // E for a second brings it to a stop, but with the gear raised exit is still refused;
        // lowering it again allows exit, so the gear starts lowered.
        Run("hold E", "wait 1", "release E", "button CanvasHaunebu ToggleLandingGear", "button Haunebu ExitHaunebul");
        Assert.True(Haunebu.isBoarded);
        Run("button CanvasHaunebu ToggleLandingGear", "button Haunebu ExitHaunebul");
        Assert.False(Haunebu.isBoarded);
        // On exit the avatar is active again, parented to SpawnPoint and placed at HaunebuExit.
        Assert.True(Avatar.activeSelf);
        Assert.Same(Find("SpawnPoint").transform, Avatar.transform.parent);
        Assert.Equal(Find("HaunebuExit").transform.position, Avatar.transform.position);
        Assert.Equal("Main Camera", Camera.main.name);
        Assert.True(Find("CanvasStandard").activeSelf);
    }

    [Fact]
    public void CrashesHurtOnlyBoardedAndFromSpeedFive()
    {
        // At speed 25 a crash does nothing unboarded; boarded, speed 4 is below the limit of 5,
        // and speed 25 costs 25 life (10000 → 9975) and spawns a crash effect and a sound emitter.
        Run("goto Haunebu 6", "collide Haunebu 25");
        Assert.Equal(10000, Haunebu.life);
        Run("click Haunebu", "collide Haunebu 4");
        Assert.Equal(10000, Haunebu.life);
        Run("collide Haunebu 25");
        Assert.Equal(9975, Haunebu.life);
        Assert.NotNull(Find("HaunebuCrash(Clone)"));
        Assert.True(Get<AudioSource>("SoundEmitter(Clone)").isPlaying);
    }

    [Fact]
    public void OverheatingWithTheGearOutDestroysTheHaunebuAndItComesBack()
    {
        Board();
        // The position where the destroyed Haunebu is placed again.
        var start = new Vector3(0, 0, -100);
        // Ten seconds of Q with the gear lowered push the temperature above 3600, start costing
        // life and play the alert; the name check only shows the alert object exists.
        Run("hold Q", "wait 10", "release Q");
        Assert.True(Gauges.temp > 3600);
        Assert.True(Haunebu.life < 10000);
        Assert.Equal("TempAlert", Find("TempAlert").name);
        Assert.True(Get<AudioSource>("TempAlert").isPlaying);
        // Three more seconds destroy it: zero scale, an explosion at its position, the pilot
        // unboarded and Info.life 0.
        Run("hold Q", "wait 3");
        Assert.Equal(Vector3.zero, Find("Haunebu").transform.localScale);
        Assert.Equal(Find("Haunebu").transform.position, Find("HaunebuExplosion(Clone)").transform.position);
        Assert.False(Haunebu.isBoarded);
        Assert.Equal(0, Info.life);
        // Five seconds after Q is released, it is back at start, not kinematic, at full life, and
        // the avatar is at SpawnPoint with life 100 and Main Camera active.
        Run("release Q", "wait 5");
        Assert.Equal(start, Find("Haunebu").transform.position);
        Assert.False(Get<Rigidbody>("Haunebu").isKinematic);
        Assert.Equal(10000, Haunebu.life);
        Assert.Equal(100, Info.life);
        Assert.Same(Find("SpawnPoint").transform, Avatar.transform.parent);
        Assert.True(Find("Main Camera").activeSelf);
    }

    [Fact]
    public void TheAutomaticFlakShootsAHaunebuInItsSights()
    {
        Board();
        // One second in the flak trigger allows 3 to 5 hits of 100 to 150 each, so life ends
        // between 9250 and 9700.
        Run("hold Q", "wait 1", "release Q", "enter AutomatikFlak Haunebu", "wait 1");
        Assert.InRange(Haunebu.life, 10000 - 5 * 150, 10000 - 3 * 100);
        Assert.NotNull(Find("FlakHit(Clone)"));
        // Leaving the trigger stops the firing: life stays the same over another second.
        Run("exit AutomatikFlak Haunebu");
        float life = Haunebu.life;
        Run("wait 1");
        Assert.Equal(life, Haunebu.life);
    }

    [Fact]
    public void TheAutomaticFlakHitsTheSubmarineThroughItsHullTarget()
    {
        // The flak hits the submarine when its SubmarineTarget enters; half a second allows 2 to 3
        // hits, so life ends between 9550 and 9800.
        Run("enter HarbourFlak SubmarineTarget", "wait 0.5");
        Assert.InRange(Get<SubmarineControl>("Submarine").life, 10000 - 3 * 150, 10000 - 2 * 100);
    }
}

public class SubmarineTests : WorldTest
{
    SubmarineControl Sub => Get<SubmarineControl>("Submarine");
    Transform Hull => Find("Submarine").transform;

    [Fact]
    public void BoardingSwapsTheViewAndTheTelegraphDrivesTheSubmarine()
    {
        // Entering the boarding trigger boards without a click, and the left gangway is removed.
        Run("enter SubmarineBoarding");
        Assert.True(Sub.isBoarded);
        Assert.False(Avatar.activeSelf);
        Assert.False(Find("LeftGangway").activeSelf);
        Assert.Equal("SubmarineCamera", Camera.main.name);
        // Order 7 sets the telegraph to -96 degrees (read as 264); after five seconds the speed is
        // between 6 and 7 and the hull has moved toward lower x.
        Run("button SubmarinePanel ChangeSpeed 7", "wait 5");
        Assert.Equal(360 - 96, Find("MachineTelegraph").transform.localEulerAngles.z, 1);
        Assert.InRange(Sub.Speed, 6, 7);
        Assert.True(Hull.position.x < 410);
        // TextEiner shows the first digit of the rounded speed: 6.8 → "7".
        Assert.Equal(Sub.Speed.ToString("0")[0].ToString(), Get<Text>("TextEiner").text);
        Assert.True(Get<AudioSource>("Submarine").isPlaying);
        // Vertical 1 dives: after the 2-second settle the depth is below 0 and the depth rudder is
        // positive.
        Run("axis Vertical 1", "wait 1", "axis Vertical 0", "wait 2");
        Assert.True(Sub.depth < 0);
        Assert.True(Sub.depthRuder > 0);
        // Horizontal 1 moves the side rudder past 180, and the hull yaw wraps above 270.
        Run("axis Horizontal 1", "wait 1");
        Assert.True(Sub.sideRuder > 180);
        Assert.True(Hull.eulerAngles.y > 270);
        // The music toggle starts the submarine music and stops the main music.
        Run("button Submarine ToggleMusic");
        Assert.True(Get<AudioSource>("SubmarineMusic").isPlaying);
        Assert.False(Get<AudioSource>("MusicEmitter").isPlaying);
    }

    [Fact]
    public void CollisionsCostLifeByTheSpeedAndBlockThatDirection()
    {
        Run("enter SubmarineBoarding", "button SubmarinePanel ChangeSpeed 14", "wait 5");
        float speed = Sub.Speed;
        // The front collider ignores the submarine itself and the boarding trigger.
        Run("enter FrontCollider Submarine", "enter FrontCollider SubmarineBoarding");
        Assert.Equal(10000, Sub.life);
        // A rock hit costs between 50 × speed × 0.98 and 100 × speed; at speed 14 that is 686 to
        // 1400.
        Run("enter FrontCollider Rock");
        Assert.InRange(Sub.life, 10000 - 100 * speed, 10000 - 50 * speed * 0.98f);
        // The front collision blocks forward motion, so speed drops to 0 within a second, and
        // leaving the rock lets it speed up again.
        Assert.True(Sub.frontCollision);
        Run("wait 1");
        Assert.Equal(0, Sub.Speed);
        Run("exit FrontCollider Rock", "wait 1");
        Assert.True(Sub.Speed > 0);
        // Reversing into the rock costs life too.
        float life = Sub.life;
        // Order -8 runs astern, so the BackCollider is the one that meets the rock and sets
        // backCollision.
        Run("button SubmarinePanel ChangeSpeed -8", "wait 5", "enter BackCollider Rock");
        Assert.True(Sub.life < life);
        Assert.True(Sub.backCollision);
    }

    [Fact]
    public void ADeadSubmarineSinksToTheBottomKillsTheAvatarAndIsReset()
    {
        Run("enter SubmarineBoarding");
        // 20000 damage is more than the 10000 life, and life stops at 0.
        Sub.GetDamage(20000);
        Assert.Equal(0, Sub.life);
        Run("wait 1");
        // The dead submarine sinks to about height 66 within a second.
        Assert.InRange(Hull.position.y, 65.5f, 66.5f);
        // 5.1 seconds after it hits bottom the avatar dies and is active again; 5 seconds later
        // the submarine is back at its start, at full life, unboarded, with the left gangway
        // restored.
        Run("enter BottomCollider Rock", "wait 5.1");
        Assert.Equal(0, Info.life);
        Assert.True(Avatar.activeSelf);
        Run("wait 5");
        Assert.Equal(new Vector3(422.5f, 69, 753.5f), Hull.position);
        Assert.Equal(10000, Sub.life);
        Assert.False(Sub.isBoarded);
        Assert.True(Find("LeftGangway").activeSelf);
    }

    [Fact]
    public void AtAHarbourTheAnchorButtonShowsAndUnboardingDocks()
    {
        // In the right harbour the anchor button shows and RightExit becomes the exit.
        Run("enter SubmarineBoarding", "enter RightHarbourCollider Submarine", "wait 0.1");
        Assert.True(Find("AnchorButton").activeSelf);
        Assert.Same(Find("RightExit").transform, Sub.ExitTransform);
        // Unboarding docks the submarine at a fixed position with yaw 90, shows the right gangway
        // and puts the avatar at RightExit.
        Run("button Submarine Unboard");
        Assert.Equal(new Vector3(-226, 69, 959), Hull.position);
        Assert.Equal(90, Hull.eulerAngles.y, 1);
        Assert.True(Find("RightGangway").activeSelf);
        Assert.True(Avatar.activeSelf);
        Assert.Equal(Find("RightExit").transform.position, Avatar.transform.position);
        // Leaving the harbour collider resets AnchorPos to zero.
        Run("exit RightHarbourCollider Submarine", "wait 0.1");
        Assert.Equal(Vector3.zero, Sub.AnchorPos);
    }

    [Fact]
    public void TheStartTriggerMovesTheSubmarineOnlyInTheFirstMinute()
    {
        // The start trigger docks the submarine at the same position as the right harbour, shows
        // NWOGangway and hides LeftGangway.
        Run("enter SubmarineStartTrigger");
        Assert.Equal(new Vector3(-226, 69, 959), Hull.position);
        Assert.True(Find("NWOGangway").activeSelf);
        Assert.False(Find("LeftGangway").activeSelf);
        // The hull is moved away so that a second trigger after 54 more seconds can be seen to
        // leave it in place.
        Hull.position = new Vector3(0, 69, 0);
        Run("wait 54", "enter SubmarineStartTrigger");
        Assert.Equal(new Vector3(0, 69, 0), Hull.position);
    }
}

public class BusTests : WorldTest
{
    BusControl Bus => Get<BusControl>("BusPrefab");

    [Fact]
    public void TheBusIsMountedWithinThreeAndDrivesOnFreeEnergy()
    {
        // Two glauboli are given so the bus can take them on boarding.
        Info.glauboli = 2;
        // From 4 units the click does not mount; from 2 it does.
        Run("goto BusPrefab 4", "click BusPrefab");
        Assert.False(Bus.isMounted);
        // Four seconds of full throttle give speed 55 to 65 and energy 383 to 386, carry the bus
        // past z 70 and set the tacho to the same speed.
        Run("goto BusPrefab 2", "click BusPrefab", "axis Vertical 1", "wait 4");
        Assert.True(Bus.isMounted);
        Assert.False(Avatar.activeSelf);
        Assert.Equal("BusCamera", Camera.main.name);
        Assert.Equal(2, Bus.glauboli);
        Assert.InRange(Bus.speed, 55, 65);
        Assert.InRange(Bus.freeEnergy, 383, 386);
        Assert.True(Find("BusPrefab").transform.position.z > 70);
        Assert.Equal(Bus.speed, Get<TachoGUI>("Tacho").speed);
        // Alpha2 spends one glauboli to refill the energy to 400.
        Run("press Alpha2");
        Assert.Equal(1, Bus.glauboli);
        Assert.Equal(400, Bus.freeEnergy, 0);
        // Alpha1 puts the bus within one unit of (-100, 0, 50) and clears the boost.
        Run("press Alpha1");
        Assert.True(Vector3.Distance(new Vector3(-100, 0, 50), Find("BusPrefab").transform.position) < 1);
        Assert.Equal(0, Bus.flatOBoost, 2);
        // Escape while moving leaves the bus mounted; after five seconds off the throttle it
        // unmounts, and the remaining glauboli goes back to Info.
        Run("press Escape");
        Assert.True(Bus.isMounted);
        Run("axis Vertical 0", "wait 5", "press Escape");
        Assert.False(Bus.isMounted);
        Assert.True(Avatar.activeSelf);
        Assert.Equal(Find("BusExit").transform.position, Avatar.transform.position);
        Assert.Equal(1, Info.glauboli);
        Assert.Equal("Main Camera", Camera.main.name);
    }

    [Fact]
    public void AnEmptyBusStopsAndRefillsOnlyStandingStill()
    {
        Run("goto BusPrefab 2", "click BusPrefab");
        // One unit of energy runs out within 0.3 seconds of throttle, and the bus loses control.
        Bus.freeEnergy = 1;
        Bus.glauboli = 1;
        Run("axis Vertical 1", "wait 0.3");
        Assert.Equal(0, Bus.freeEnergy);
        Assert.False(Get<RCC_CarControllerV3>("BusPrefab").canControl);
        // A refill while moving is refused, so the glauboli count stays 1.
        Run("press Alpha2");
        Assert.Equal(1, Bus.glauboli);
        // After three seconds standing still the energy refills and control returns.
        Run("axis Vertical 0", "wait 3");
        Assert.True(Bus.freeEnergy > 0);
        Assert.True(Get<RCC_CarControllerV3>("BusPrefab").canControl);
    }

    [Fact]
    public void AFastBusBreaksTheFenceAndTheRadarPhotoShowsOnExit()
    {
        // At one second the bus is too slow and the fence stays; at about three seconds it breaks
        // and the explosion shows.
        Run("goto BusPrefab 2", "click BusPrefab", "axis Vertical 1", "wait 1", "enter HarbourFence BusCollider");
        Assert.NotNull(Find("Fence1"));
        Run("wait 2", "enter HarbourFence BusCollider", "wait 0.1");
        Assert.Null(Find("Fence1"));
        Assert.True(Find("FenceExplosion").activeSelf);
        // A radar entry just after the fence records 0; one 2.5 seconds later records 66 to 90,
        // moves GameTimer past 426 and shows the flash.
        Run("enter Radar BusCollider");
        Assert.Equal(0, Bus.RadarSpeed);
        Run("wait 2.5", "enter Radar BusCollider");
        float shot = Bus.RadarSpeed;
        Assert.InRange(shot, 66, 90);
        Assert.True(Manager.GameTimer > 426);
        Assert.True(Find("RadarFlash").activeSelf);
        // After stopping and leaving, the panel shows the speed cut by the int cast, so 78.6 gives
        // "v_mess: 78 km/h", shows a photo 1280 wide and resets RadarSpeed.
        Run("axis Vertical 0", "wait 8", "press Escape");
        Assert.True(Find("RadarPanel").activeSelf);
        Assert.False(Find("CanvasStandard").activeSelf);
        Assert.Equal("v_mess: " + (int)shot + " km/h", Get<Text>("RadarSpeed").text);
        Assert.Equal(1280, Get<RawImage>("RadarPhoto").texture.width);
        Assert.Equal(0, Bus.RadarSpeed);
    }
}

public class ElevatorTests : WorldTest
{
    ElevatorSystem Elevator => Get<ElevatorSystem>("Elevator");

    [Fact]
    public void TheElevatorRidesBetweenItsFloorsBehindALoadingScreen()
    {
        // At status 0 the trigger starts nothing.
        Run("enter ElevatorTriggerDown", "wait 0.2");
        Assert.Equal(0, Elevator.ElevatorStatusAfterUse);
        // Status 1 opens the lower doors to x -0.006 within a second.
        Elevator.ChangeElevatorStatus(1);
        Run("wait 1");
        Assert.Equal(-0.006f, Find("ElevatorDoorsDownLeft").transform.localPosition.x, 4);
        // Entering closes them within 0.8 seconds and starts the sound; 0.4 seconds later the
        // loading screen shows and the avatar is at (60, 50, -37).
        Run("enter ElevatorTriggerDown", "wait 0.8");
        Assert.Equal(0, Find("ElevatorDoorsDownLeft").transform.localPosition.x, 3);
        Assert.True(Get<AudioSource>("Elevator").isPlaying);
        Run("wait 0.4");
        Assert.True(Find("LoadingScreen").activeSelf);
        Assert.Equal(new Vector3(60, 50, -37), Avatar.transform.position);
        // The screen is gone after 8 seconds; a second later status is 2, and the upper trigger is
        // active instead of the lower one.
        Run("wait 8");
        Assert.False(Find("LoadingScreen").activeSelf);
        Run("wait 1");
        Assert.Equal(2, Elevator.ElevatorStatus);
        Assert.True(Get<ElevatorTrigger>("ElevatorTriggerUp").TriggerActive);
        Assert.False(Get<ElevatorTrigger>("ElevatorTriggerDown").TriggerActive);
        // After restarting on the same PlayerPrefs file, status 2 is loaded and the upper doors
        // stand open.
        Run("quit");
        Restart();
        Run("load 3", "wait 1");
        Assert.Equal(2, Get<ElevatorSystem>("Elevator").ElevatorStatus);
        Assert.Equal(-0.006f, Find("ElevatorDoorsUpLeft").transform.localPosition.x, 4);
    }

    [Fact]
    public void RahuCarriesTheAvatarHomeForFiveMinutesAndResetsTheWorld()
    {
        // Status 2, no screws and 20 units from the Haunebu: Home calls Rahu, which rises to a
        // local height of about 1 within a second.
        Elevator.ChangeElevatorStatus(2);
        Info.screws = 0;
        Run("goto Haunebu 20", "press Home", "wait 1");
        Assert.True(Find("Rahu").activeSelf);
        Assert.True(Find("RahuCam").activeSelf);
        Assert.False(Find("CanvasStandard").activeSelf);
        Assert.Equal(1, Find("Rahu").transform.localPosition.y, 1);
        // After 3.1 more seconds the avatar is at RespawnPoint; GameTimer of 304 to 306 fits 300
        // seconds added to the 4.1 seconds waited.
        Run("wait 3.1");
        Assert.Equal(Find("RespawnPoint").transform.position, Avatar.transform.position);
        Assert.InRange(Manager.GameTimer, 304, 306);
        Assert.False(Find("Rahu").activeSelf);
        Assert.True(Find("CanvasStandard").activeSelf);
        // The ride puts the elevator back to status 1, and RahuCam's background is (128, 192, 255)
        // / 255.
        Assert.Equal(1, Elevator.ElevatorStatus);
        Assert.Equal(new Color(128f / 255, 192f / 255, 1f), Get<Camera>("RahuCam").backgroundColor);
    }

    [Fact]
    public void RahuDoesNotComeWhileABossHasATarget()
    {
        // With Harald aggressive within 3 units, Home calls nothing: Rahu stays hidden and
        // RahuTransport stays false.
        Run("goto Harald 3", "enter HaraldAggression", "press Home", "wait 1");
        Assert.False(Find("Rahu").activeSelf);
        Assert.False(Manager.RahuTransport);
    }
}
