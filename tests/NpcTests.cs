/*
 * Check the world's characters: enemies that chase, hit, drop screws, die and respawn; the sheep
 * that turns reptiloid; friendly NPCs that talk, heal, shoot, wander or walk off; and the bosses
 * Harald, Luna and KingFlo with gates, bars and saved defeats. Each test runs commands through Run
 * and reads components through Get and Find, with "wait s" as s seconds of game time. Boss bars
 * fill as life over 150: 75 life gives 0.5, and a respawn brings Harald back to 150. Saved defeats
 * are checked by quit, Restart and "load 3".
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class EnemyTests : WorldTest
{
    NPC_Navigation Enemy1 => Get<NPC_Navigation>("Enemy1");

    void Kill(string target)
    {
        // Presses the standard attack up to 5 times 2 s apart, the cooldown seen in the attack
        // tests, stopping as soon as the target is dead.
        for (int i = 0; i < 5 && Get<NPC_Navigation>(target).life > 0; i++) Run("press Alpha1", "wait 2");
    }

    [Fact]
    public void AnEnemyChasesAttacksThroughItsDamageColliderAndDropsScrewsWhenKilled()
    {
        // Within 2 s of the avatar entering its trigger, Enemy1 is under 1 away and attacking with
        // its damage collider on; that hit costs 10 life.
        Run("goto Enemy1 5", "enter Enemy1Aggression", "wait 2");
        Assert.Same(Avatar.transform, Enemy1.target);
        Assert.True(Vector3.Distance(Find("Enemy1").transform.position, Avatar.transform.position) < 1);
        Assert.True(Get<Animator>("Enemy1").GetBool("attack"));
        Assert.True(Get<DamageCollider>("Enemy1Damage").activeFlag);
        Run("enter Enemy1Damage");
        Assert.Equal(90, Info.life);
        // Killing it drops 1 to 3 screws and switches off its collider, agent and damage collider.
        Kill("Enemy1");
        Assert.Equal(0, Enemy1.life);
        Assert.InRange(Info.screws, 1, 3);
        Assert.Null(Enemy1.target);
        Assert.False(Get<CapsuleCollider>("Enemy1").enabled);
        Assert.False(Get<NavMeshAgent>("Enemy1").enabled);
        Assert.False(Get<DamageCollider>("Enemy1Damage").activeFlag);
        // 120 s later it respawns at 30 life with its agent on.
        Run("wait 120");
        Assert.Equal(30, Enemy1.life);
        Assert.True(Get<NavMeshAgent>("Enemy1").enabled);
    }

    [Fact]
    public void AnEnemyWandersNearItsStartAndForgetsALeavingOrDeadAvatar()
    {
        var start = Find("Enemy1").transform.position;
        // In 10 s it wanders, ending more than 0.1 but at most 5 from its start.
        Run("wait 10");
        Assert.True(Vector3.Distance(start, Find("Enemy1").transform.position) > 0.1f);
        Assert.InRange(Vector3.Distance(start, Find("Enemy1").transform.position), 0, 5);
        // Leaving the trigger clears the target, and a dead avatar entering it is not picked up.
        Run("goto Enemy1 5", "enter Enemy1Aggression", "exit Enemy1Aggression");
        Assert.Null(Enemy1.target);
        Info.life = 0;
        Run("enter Enemy1Aggression");
        Assert.Null(Enemy1.target);
        Info.life = 100;
        // Far off at the submarine, the enemy's agent stops.
        Run("goto Submarine", "wait 5");
        Assert.True(Get<NavMeshAgent>("Enemy1").isStopped);
    }

    [Fact]
    public void LootIsCappedAt99()
    {
        // 98 plus a loot of 3 must stop at 99.
        Info.screws = 98;
        Get<NPC_Navigation>("Enemy1").loot = 3;
        Run("goto Enemy1 2");
        Kill("Enemy1");
        Assert.Equal(99, Info.screws);
    }

    [Fact]
    public void TheSheepTurnsReptiloidWhenApproachedAndBackWhenLeft()
    {
        // The sheep trigger swaps the Schlafschaf for a Reptiloid clone targeting the avatar;
        // leaving its trigger swaps back to a new Schlafschaf clone, and a dead avatar triggers
        // nothing.
        Run("enter SheepTrigger", "wait 0.1");
        var reptiloid = Find("Reptiloid(Clone)");
        Assert.Null(Find("Schlafschaf"));
        Assert.Same(Avatar.transform, reptiloid.GetComponent<NPC_Navigation>().target);
        Assert.Equal("Bernd", reptiloid.transform.GetChild(1).GetComponent<TextMesh>().text);
        Run("exit ReptiloidTrigger", "wait 0.1");
        Assert.Null(Find("Reptiloid(Clone)"));
        Assert.NotNull(Find("Schlafschaf(Clone)"));
        Info.life = 0;
        Run("enter SheepTrigger", "wait 0.1");
        Assert.Null(Find("Reptiloid(Clone)"));
    }

    [Fact]
    public void AKilledReptiloidCountsForSirGator()
    {
        // Going from 9 to 10 removes the SirGator component and starts its Crying clip; the body
        // is gone within 10 s.
        PlayerPrefs.SetInt("Gator", 9);
        Run("enter SheepTrigger", "wait 0.1", "goto Reptiloid(Clone) 2");
        Kill("Reptiloid(Clone)");
        Assert.Equal(10, PlayerPrefs.GetInt("Gator"));
        Assert.Equal("Crying", Get<AudioSource>("SirGator").clip.name);
        Assert.True(Get<AudioSource>("SirGator").isPlaying);
        Assert.Null(Get<SirGator>("SirGator"));
        Run("wait 10");
        Assert.Null(Find("Reptiloid(Clone)"));
    }
}

public class FriendlyNpcTests : WorldTest
{
    [Fact]
    public void PeterTalksAndHealsForAScrew()
    {
        Info.life = 40;
        // At 6 away Peter does not answer; at 3 the first click only talks.
        Run("goto Peter 6", "click Peter");
        Assert.False(Get<AudioSource>("Peter").isPlaying);
        Run("goto Peter 3", "click Peter");
        Assert.True(Get<Animator>("Peter").GetBool("talking"));
        Assert.Equal(40, Info.life);
        Info.screws = 2;
        // 4 s later a click heals to full for one screw and rings the emitter; a second click
        // right after leaves 50 life.
        Run("wait 4", "click Peter");
        Assert.Equal(100, Info.life);
        Assert.Equal(1, Info.screws);
        Assert.Equal("Klingel", Get<AudioSource>("SoundEmitter(Clone)").clip.name);
        Info.life = 50;
        Run("click Peter");
        Assert.Equal(50, Info.life);
    }

    [Fact]
    public void ASchwurblerTalksWhenClickedAndNotWhileTalking()
    {
        Run("click Schwurbler1");
        var clip = Get<AudioSource>("Schwurbler1").clip;
        Assert.True(Get<AudioSource>("Schwurbler1").isPlaying);
        var state = Get<Animator>("Schwurbler1").GetCurrentAnimatorStateInfo(0);
        Assert.True(state.IsName("trigger1") || state.IsName("trigger2"));
        // A click 0.5 s later, while it still talks, must not change the clip.
        Run("wait 0.5", "click Schwurbler1");
        Assert.Same(clip, Get<AudioSource>("Schwurbler1").clip);
        Assert.False(Find("Schwurbler0").activeSelf);
    }

    [Fact]
    public void TheAlienFiresItsLaserAtTheAvatarStraightAhead()
    {
        Assert.InRange(Get<TextMesh>("AlienName").text.Length, 7, 11);
        Run("goto Alien 6", "enter AlienSight");
        // Shifted 1 aside the avatar is not straight ahead, so no target after 0.5 s; back in line
        // it is targeted and lasered within 3 s, until it leaves the sight.
        Avatar.transform.position += new Vector3(1, 0, 0);
        Run("wait 0.5");
        Assert.Null(Get<NPC_Navigation>("Alien").target);
        Avatar.transform.position -= new Vector3(1, 0, 0);
        Run("wait 3");
        Assert.Same(Avatar.transform, Get<NPC_Navigation>("Alien").target);
        Assert.True(Find("AlienLaser").activeSelf);
        Assert.True(Get<Animator>("Alien").GetBool("alien_attack"));
        Run("exit AlienSight", "wait 0.1");
        Assert.False(Find("AlienLaser").activeSelf);
    }

    [Fact]
    public void TheAstronautJumpsAndTheCatWandersNearItsStart()
    {
        var cat = Find("Cat").transform.position;
        bool jumped = false;
        // Polls every 0.5 s for up to 20 s until the astronaut's jump state comes up.
        for (int i = 0; i < 40 && !jumped; i++)
        {
            Run("wait 0.5");
            jumped = Get<Animator>("Astronaut").GetCurrentAnimatorStateInfo(0).IsName("jump");
        }
        Assert.True(jumped);
        Assert.True(Vector3.Distance(cat, Find("Cat").transform.position) > 0.1f);
        // The cat must have moved yet stay within 5 of (12, 0, 12).
        Assert.InRange(Vector3.Distance(new Vector3(12, 0, 12), Find("Cat").transform.position), 0, 5);
    }

    [Fact]
    public void ToniMahagoniWalksOffAtHalfPastTwelveAndPeesWhenTriggered()
    {
        // The day starts at 12 h and an hour lasts 75 s: 12.5 h comes 37.5 s after loading.
        Run("wait 31.5");
        Assert.False(Find("ToniTalking").activeSelf);
        Assert.Equal(Find("ToniPeeing").transform.position, Get<NavMeshAgent>("ToniMahagoni").destination);
        // 10 s later he stands within 0.5 of ToniPeeing; setting PeeingTrigger starts the
        // particles, which stop within 25 s, and 3 s later he is back by ToniIdle.
        Run("wait 10");
        Assert.True(Vector3.Distance(Find("ToniPeeing").transform.position, Find("ToniMahagoni").transform.position) < 0.5f);
        Run("set ToniMahagoni PeeingTrigger true", "wait 0.1");
        Assert.True(Find("ToniPeeingParticle").activeSelf);
        Run("wait 25");
        Assert.False(Find("ToniPeeingParticle").activeSelf);
        Assert.True(Find("ToniTalking").activeSelf);
        Run("wait 3");
        Assert.True(Vector3.Distance(Find("ToniIdle").transform.position, Find("ToniMahagoni").transform.position) < 0.5f);
    }
}

public class BossTests : WorldTest
{
    NPC_Navigation Harald => Get<NPC_Navigation>("Harald");

    [Fact]
    public void ABossIntroOpensTheGateAndTheStartTriggerClosesIt()
    {
        // The intro swaps to the boss camera and canvas, opens the gate and sends Harald to
        // HaraldStart; after 10 s the main camera is back and the start trigger closes the gate.
        Run("button HaraldBossTrigger ActivateBossFight", "wait 0.1");
        Assert.True(Find("HaraldCam").activeSelf);
        Assert.False(Find("Main Camera").activeSelf);
        Assert.True(Find("CanvasHarald").activeSelf);
        Assert.False(Find("HaraldGate").activeSelf);
        Assert.Same(Find("HaraldStart").transform, Harald.target);
        Run("wait 10");
        Assert.True(Find("Main Camera").activeSelf);
        Assert.False(Find("HaraldCam").activeSelf);
        Assert.True(Find("CanvasStandard").activeSelf);
        Run("enter HaraldStartTrigger");
        Assert.True(Find("HaraldGate").activeSelf);
        Run("goto Harald 4", "enter HaraldAggression", "wait 0.1");
        Assert.True(Find("BossHarald").activeInHierarchy);
        // 75 of 150 life shows as a 0.5 fill.
        Harald.life = 75;
        Run("wait 0.1");
        Assert.Equal(0.5f, Find("BossHarald").transform.GetChild(0).GetComponent<Image>().fillAmount);
    }

    [Fact]
    public void ABossIsHurtOnlyByItsDamageTypesHealedByOthersAndItsKillIsSaved()
    {
        Run("goto Harald 3", "enter HaraldAggression");
        Harald.life = 100;
        // The standard attack is not a Harald damage type: it heals him by three times its cost,
        // so a cost of 12 takes 100 to 136.
        Run("press Alpha1");
        float cost = 100 - Info.schwurbel;
        Assert.Equal(100 + 3 * cost, Harald.life, 0.001f);
        Harald.life = 5;
        Info.LoadWeapon(1);
        // The Schultuete is one and kills him from 5; the kill is saved, the gate destroyed, his
        // agent stopped, 1 to 10 screws dropped and the frame hidden, and life and gate stay so
        // after a restart.
        Run("press Alpha2", "enter SchultueteHit Harald", "wait 0.1");
        Assert.Equal(0, Harald.life);
        Assert.Equal(1, PlayerPrefs.GetInt("OnkelHarald"));
        Assert.Null(Find("HaraldGate"));
        Assert.False(Get<NavMeshAgent>("Harald").enabled);
        Assert.InRange(Info.screws, 1, 10);
        Assert.False(Find("BossfightFrame").activeSelf);
        Run("quit");
        Restart();
        Run("load 3", "wait 0.1");
        Assert.Equal(0, Get<NPC_Navigation>("Harald").life);
        Assert.Null(Find("HaraldGate"));
    }

    [Fact]
    public void ABossComesBackAfterItsPrerequisiteAndReopensItsGateAfterADeath()
    {
        // With GlobusDestroyed saved, a reloaded world has the gate open and Harald heading to
        // HaraldStart.
        PlayerPrefs.SetInt("GlobusDestroyed", 1);
        Run("quit");
        Restart();
        Run("load 3", "wait 0.1");
        Assert.False(Find("HaraldGate").activeSelf);
        Assert.Same(Find("HaraldStart").transform, Get<NPC_Navigation>("Harald").target);

        Run("wait 5.1", "press Alpha9", "wait 1.2", "button HaraldBossTrigger ActivateBossFight", "wait 10.1", "enter HaraldStartTrigger");
        Harald.life = 20;
        Run("goto Harald 4", "enter HaraldAggression", "wait 0.1");
        Assert.True(Find("BossfightFrame").activeSelf);
        // A 200 hit kills the avatar mid fight; after the 5.1 s respawn Harald is back at 150, the
        // gate open and the frame hidden.
        Find("avatar").GetComponent<GetDamage>().GetHit(200);
        Run("wait 5.1");
        Assert.Equal(150, Harald.life);
        Assert.False(Find("HaraldGate").activeSelf);
        Assert.False(Find("BossfightFrame").activeSelf);
    }

    [Fact]
    public void ADeathEndsTheRunningBossFightAndHidesItsBar()
    {
        Run("goto HexchenLuna 2.5", "enter HexchenLunaAggression", "wait 0.1");
        Assert.True(Find("BossHexchen").activeInHierarchy);
        // Dying in Luna's fight hides her bar, and a later Harald fight shows his own.
        Run("button avatar GetHit 200", "wait 5.1");
        Assert.False(Find("BossfightFrame").activeSelf);
        Assert.False(Find("BossHexchen").activeSelf);
        Run("goto Harald 3", "enter HaraldAggression", "wait 0.1");
        Assert.True(Find("BossHarald").activeInHierarchy);
    }

    [Fact]
    public void DyingDuringAnIntroBleedsOnTheBossCameraRespawnsAndQuitSaves()
    {
        // Dying during the intro bleeds on HaraldCam, the main camera at that moment.
        Run("button HaraldBossTrigger ActivateBossFight", "wait 0.1", "button avatar GetHit 200");
        Assert.Equal("HaraldCam", Camera.main.name);
        Assert.True(Get<BleedBehavior>("HaraldCam").autoFadeOut);
        Run("wait 5");
        Assert.Equal(100, Info.life);
        Assert.Equal(0, BleedBehavior.BloodAmount);
        // Quitting is expected to save xSensMouse as 200.
        Run("quit");
        Assert.Equal(200, PlayerPrefs.GetFloat("xSensMouse"));
    }
}

public class LunaTests : WorldTest
{
    [Fact]
    public void LunaClosesHerGateShowsHerBarAndAttacksUpClose()
    {
        // Luna's fight closes her arena gate and shows her bar, 75 of 150 filling it to 0.5.
        Run("goto HexchenLuna 2.5", "enter HexchenLunaAggression", "wait 0.1");
        Assert.True(Find("LunaArenaGate").activeSelf);
        Assert.True(Find("CanvasLunaBar").activeSelf);
        Get<NPC_Navigation>("HexchenLuna").life = 75;
        Run("wait 0.1");
        Assert.Equal(0.5f, Get<Image>("LunaFill").fillAmount);
        Assert.True(Get<Animator>("HexchenLuna").GetCurrentAnimatorStateInfo(0).IsName("Attack"));
        // The hand collider is off as the attack starts and on 1 s in; its hit costs 15.
        Assert.False(Get<DamageCollider>("LunaHands").activeFlag);
        Run("wait 0.5");
        // One attack a state: it is not restarted each frame.
        Assert.InRange(Get<Animator>("HexchenLuna").GetCurrentAnimatorStateInfo(0).normalizedTime, 0.3f, 1);
        Run("wait 0.5");
        Assert.True(Get<DamageCollider>("LunaHands").activeFlag);
        Run("enter LunaHands");
        Assert.Equal(85, Info.life);
    }

    [Fact]
    public void LunaSchwurbelsFromAfarAndMakesTheAvatarDrunk()
    {
        Run("goto HexchenLuna 15", "enter HexchenLunaAggression");
        // Speed 0 keeps Luna 15 away; the loop waits up to 30 s for the avatar's drunk state.
        Get<NavMeshAgent>("HexchenLuna").speed = 0;
        bool drunk = false;
        for (int i = 0; i < 30 && !drunk; i++)
        {
            Run("wait 1");
            drunk = Avatar.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("drunk");
        }
        Assert.True(drunk);
        Assert.True(Get<AudioSource>("LunaSchwurbelSound").isPlaying);
        Assert.NotNull(Find("DrunkEffect(Clone)"));
    }

    [Fact]
    public void DefeatedLunaOpensHerGateAndStaysDefeated()
    {
        Run("goto HexchenLuna 2.5", "enter HexchenLunaAggression", "wait 0.1");
        // Life 0 ends the fight: Luna saved as 1, gate and bar hidden, death clip set, and after a
        // restart she stays dead and still.
        Get<NPC_Navigation>("HexchenLuna").life = 0;
        Run("wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("Luna"));
        Assert.False(Find("LunaArenaGate").activeSelf);
        Assert.False(Find("CanvasLunaBar").activeSelf);
        Assert.Equal("LunaDeath", Get<AudioSource>("HexchenLuna").clip.name);
        Run("wait 2");
        // She dies once: the Death state lasts and is not entered again.
        var death = Get<Animator>("HexchenLuna").GetCurrentAnimatorStateInfo(0);
        Assert.True(death.IsName("Death"));
        Assert.True(death.normalizedTime > 2);
        Run("quit");
        Restart();
        Run("load 3", "wait 0.1");
        Assert.Equal(0, Get<NPC_Navigation>("HexchenLuna").life);
        Assert.Equal(0, Get<NavMeshAgent>("HexchenLuna").speed);
    }
}

public class KingFloTests : WorldTest
{
    KingFlo Flo => Get<KingFlo>("KingFlo");

    void Provoke()
    {
        // Provoking hits KingFlo with the syringe from 4 away.
        Info.LoadWeapon(3);
        Run("goto KingFlo 4", "press Alpha2", "enter SpritzeHit KingFlo");
    }

    [Fact]
    public void KingFloAttacksByDistanceBehindHisFences()
    {
        Assert.False(Find("KingFloFences").activeSelf);
        Provoke();
        // At 4.5 he uses the water attack, raising fences and bar; at 3 the melee collider, whose
        // hit costs 20.
        Run("goto KingFlo 4.5", "wait 0.02");
        Assert.True(Flo.WaterAttackCollider.activeFlag);
        Assert.True(Flo.WaterAttack.isPlaying);
        Assert.True(Find("KingFloFences").activeSelf);
        Assert.True(Find("CanvasKingFloBar").activeSelf);
        Run("goto KingFlo 3", "wait 0.02");
        Assert.True(Flo.AttackCollider.activeFlag);
        Run("enter FloAttackCollider");
        Assert.Equal(80, Info.life);
        // An apple is thrown at 10 but not at 7; it hurts 5 to 15 on hitting the terrain, not on
        // the Zepter, and then is gone.
        Run("goto KingFlo 7", "wait 0.02");
        Assert.Null(Find("Reichsapfel(Clone)"));
        Run("goto KingFlo 10", "wait 0.02");
        Assert.NotNull(Find("Reichsapfel(Clone)"));
        Run("goto Reichsapfel(Clone) 3", "enter Reichsapfel(Clone) Zepter");
        Assert.Equal(80, Info.life);
        Run("enter Reichsapfel(Clone) Terrain", "wait 0.1");
        Assert.InRange(Info.life, 65, 75);
        Assert.Null(Find("Reichsapfel(Clone)"));
        // Far off at the submarine he drops his target.
        Run("goto Submarine", "wait 0.1");
        Assert.Null(Flo.Target);
    }

    [Fact]
    public void DefeatedKingFloLosesHisGateAndStaysDefeated()
    {
        Provoke();
        // The second syringe hit, after the 0.8 s cooldown, kills him from 5; the kill is saved,
        // the gate destroyed and the bar hidden.
        Flo.life = 5;
        Run("wait 0.8", "press Alpha2", "enter SpritzeHit KingFlo", "wait 0.1");
        Assert.Equal(0, Flo.life);
        Assert.Equal(1, PlayerPrefs.GetInt("KingFlo"));
        Assert.Null(Find("KingFloGate"));
        Assert.False(Find("CanvasKingFloBar").activeSelf);
        Run("quit");
        Restart();
        Run("load 3", "wait 0.1");
        Assert.Equal(0, Get<KingFlo>("KingFlo").life);
    }

    [Fact]
    public void FloPlusSplashesEveryFourSeconds()
    {
        // At 4 s the splash plays along with the zentrigualAttacke state.
        Run("wait 4");
        Assert.True(Get<ParticleSystem>("FloPlusSplash").isPlaying);
        Assert.True(Get<Animator>("FloPlusBody").GetCurrentAnimatorStateInfo(0).IsName("zentrigualAttacke"));
    }
}
