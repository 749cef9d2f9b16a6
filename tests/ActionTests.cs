/*
 * Drive the avatar through command strings handed to Run, then read the game's state through Info,
 * Avatar, Get and Find, covering the standard attack, the three weapons, glauboli, dynamite, the
 * generator, the shop and the ways to die. As the assertions read them, "wait s" lets s seconds of
 * game time pass and "enter A B" puts B into trigger A, the avatar when B is left out. Values
 * written into Info before a Run set that test's starting life, schwurbel, screws or items. Saving
 * tests call quit, Restart and "load 3" and expect PlayerPrefs to carry the state across.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AttackTests : WorldTest
{
    /// <summary>
    /// Enemies start at 30 life, the baseline these tests compare against.
    /// </summary>
    NPC_Navigation Enemy(string name) => Get<NPC_Navigation>(name);

    [Fact]
    public void TheStandardAttackSpendsSchwurbelHealsAThirdAndHitsTheEnemyInFront()
    {
        Info.life = 90;
        Run("goto Enemy1 3", "press Alpha1");
        // schwurbel starts at 100, so what is missing after one press is the cost; a cost of 12
        // takes life from 90 to 94 and Enemy1 from 30 to 18.
        float cost = 100 - Info.schwurbel;
        Assert.InRange(cost, 10, 15);
        Assert.Equal(90 + cost / 3, Info.life, 0.001f);
        Assert.Equal(30 - cost, Enemy("Enemy1").life, 0.001f);
        Assert.Same(Avatar.transform, Enemy("Enemy1").target);
        // A second press right away spends nothing; after 2 s a third spends again.
        Run("press Alpha1");
        Assert.Equal(100 - cost, Info.schwurbel, 0.001f);
        Run("wait 2", "press Alpha1");
        Assert.True(Info.schwurbel < 100 - cost);
    }

    [Fact]
    public void TheStandardAttackSparesWhatIsBehindAndNeedsSchwurbelAndLife()
    {
        Run("goto Enemy1 3");
        // Enemy1 is now behind the avatar and must keep its 30 life.
        Avatar.transform.Rotate(0, 180, 0);
        Run("press Alpha1");
        Assert.Equal(30, Enemy("Enemy1").life);
        Run("wait 2");
        Avatar.transform.Rotate(0, 180, 0);
        // 9 is below the lowest cost of 10 allowed above, so the press must do nothing; the check
        // to one decimal place leaves room only for a small drift.
        Info.schwurbel = 9;
        Run("press Alpha1");
        Assert.Equal(30, Enemy("Enemy1").life);
        Assert.Equal(9, Info.schwurbel, 1);
        Info.schwurbel = 100;
        // No life blocks the attack as well.
        Info.life = 0;
        Run("press Alpha1");
        Assert.Equal(30, Enemy("Enemy1").life);
    }

    [Fact]
    public void TheStandardAttackMakesWinfinFleeAndSprayMilk()
    {
        Run("goto Winfin+ 3", "press Alpha1", "wait 0.2");
        Assert.True(Get<UnityEngine.AI.NavMeshAgent>("Winfin+").remainingDistance > 3);
        // Polls in 0.1 s steps for at most 5 s until the milk appears.
        for (int i = 0; i < 50 && !Find("Milk").activeSelf; i++) Run("wait 0.1");
        Assert.True(Find("Milk").activeSelf);
        Assert.Equal(Vector3.zero, Get<UnityEngine.AI.NavMeshAgent>("Winfin+").velocity);
        Run("wait 2.5");
        Assert.False(Find("Milk").activeSelf);
    }

    [Fact]
    public void TheSchultueteHitsOneEnemyOncePerSwing()
    {
        // Weapon 1 swings with Alpha2: a hit before any swing does no harm, two hits in one swing
        // count once (30 to 20..25), and after 1.5 s a new swing hits again.
        Info.LoadWeapon(1);
        Run("goto Enemy1 1", "enter SchultueteHit Enemy1");
        Assert.Equal(30, Enemy("Enemy1").life);
        Run("press Alpha2");
        Assert.InRange(100 - Info.schwurbel, 5, 10);
        Run("enter SchultueteHit Enemy1", "enter SchultueteHit Enemy1");
        Assert.InRange(Enemy("Enemy1").life, 20, 25);
        Run("wait 1.5", "press Alpha2", "enter SchultueteHit Enemy1");
        Assert.InRange(Enemy("Enemy1").life, 10, 20);
        // Removing the weapon, or changing to the discus, during the cooldown still ends the swing.
        Run("button PanelMain RemoveWeapon", "wait 1.5");
        Assert.False(Avatar.GetComponent<AvatarInteraction>().WeaponAttackActive);
        Run("button avatar LoadWeapon 1", "press Alpha2", "button avatar LoadWeapon 2", "wait 1.5");
        Assert.False(Avatar.GetComponent<AvatarInteraction>().WeaponAttackActive);
    }

    [Fact]
    public void TheDiscusIsThrownAndComesBackToTheHand()
    {
        Info.LoadWeapon(2);
        Run("goto Enemy1 5", "press Alpha2");
        Assert.InRange(100 - Info.schwurbel, 10, 25);
        // The flying disc is a clone of the hidden hand copy, hence the doubled suffix in its
        // name.
        Run("wait 0.7");
        Assert.False(Info.WeaponClone.activeSelf);
        Run("enter \"DiscusPrefab(Clone)(Clone)\" Enemy1");
        Assert.InRange(Enemy("Enemy1").life, 10, 20);
        Run("wait 1.5");
        Assert.Null(Find("DiscusPrefab(Clone)(Clone)"));
        Assert.True(Info.WeaponClone.activeSelf);
    }

    [Fact]
    public void TheSyringeCarriesFloPlusItHurtsKingFloAndBreaksOnAnythingElse()
    {
        Info.LoadWeapon(3);
        Run("goto KingFlo 3", "press Alpha2");
        Assert.InRange(100 - Info.schwurbel, 10, 25);
        Run("enter SpritzeHit Zepter", "enter SpritzeHit KingFlo");
        Assert.InRange(Get<KingFlo>("KingFlo").life, 360, 380);
        Assert.Same(Avatar.transform, Get<KingFlo>("KingFlo").Target);
        // After the 0.8 s cooldown a hit on anything but KingFlo breaks the syringe: weapon 0, the
        // clone destroyed so it tests false, the menu showing Empty.
        Run("wait 0.8", "press Alpha2", "enter SpritzeHit Enemy1", "wait 0.1");
        Assert.Equal(0, Info.weaponID);
        Assert.False(Info.WeaponClone);
        Assert.Equal("Empty", Get<Image>("ImageWeapon").sprite.name);
        Assert.Equal(30, Enemy("Enemy1").life);
        // The broken syringe's cooldown still ends (Dispose checks that nothing threw).
        Run("wait 1");
        Assert.False(Avatar.GetComponent<AvatarInteraction>().SyringeAttackActive);
    }

    [Fact]
    public void AGlauboliRestoresLifeAndSchwurbelUpToFull()
    {
        // A glauboli is not used up at full life and schwurbel.
        Info.glauboli = 2;
        Run("press Alpha5");
        Assert.Equal(2, Info.glauboli);
        // One glauboli fills schwurbel to exactly 100 and life to at least 85.
        Info.life = 60;
        Info.schwurbel = 80;
        Run("press Alpha5");
        Assert.Equal(1, Info.glauboli);
        Assert.InRange(Info.life, 85, 100);
        Assert.Equal(100, Info.schwurbel);
        Info.glauboli = 0;
        Info.life = 50;
        Run("press Alpha5");
        Assert.Equal(50, Info.life);
    }
}

public class ItemTests : WorldTest
{
    [Fact]
    public void DynamiteShowsTheStatueThenHurtsByDistanceAndStartsTheBossFight()
    {
        Info.dynamit = 1;
        // Two presses use the single charge; it must lie loose in the world, not under the avatar.
        Run("goto HaraldBossTrigger 3", "press Alpha4", "press Alpha4");
        Assert.Equal(0, Info.dynamit);
        var charge = Find("Dynamite(Clone)");
        Assert.Null(charge.transform.parent);
        Avatar.transform.position = charge.transform.position + new Vector3(0, 0, 20);
        Run("wait 10");
        Assert.Null(Find("Dynamite(Clone)"));
        // Standing 20 away, the avatar loses 15 to 30 scaled by 25/20, so life ends between 62.5
        // and 81.25.
        Assert.InRange(Info.life, 100 - 25 / 20f * 30, 100 - 25 / 20f * 15);
        Assert.True(Find("HaraldCam").activeSelf);
        Assert.False(Find("HaraldGate").activeSelf);
        Assert.Same(Find("HaraldStart").transform, Get<NPC_Navigation>("Harald").target);
        Assert.True(Get<NPC_Navigation>("Harald").life < 150);
    }

    [Fact]
    public void DynamiteByTheGlobeSwitchesOnItsCameraTwoSecondsEarly()
    {
        Info.dynamit = 1;
        // The camera must still be off 7.9 s after the charge is placed and on at 8.0 s.
        Run("goto GlobusStatue 10", "press Alpha4", "goto Haunebu", "wait 7.9");
        Assert.False(Find("GlobusStatueCamera").activeSelf);
        Run("wait 0.1");
        Assert.True(Find("GlobusStatueCamera").activeSelf);
    }

    [Fact]
    public void TheGeneratorFrightensYggiAndItsOverloadKillsEverythingInReach()
    {
        Run("press Alpha3");
        Assert.Null(Find("Schwurbelgenerator(Clone)"));
        Info.Generator = true;
        // Used 20 from YggiJojo the generator frightens it; the overload comes between 32 and 32.6
        // s, kills both and saves Yggi as 1, which a reload must show again.
        Run("goto YggiJojo 20", "press Alpha3");
        Assert.False(Info.Generator);
        Assert.True(Get<Animator>("YggiJojo").GetCurrentAnimatorStateInfo(0).IsName("fear"));
        Run("wait 32");
        Assert.Equal(100, Info.life);
        Run("wait 0.6");
        Assert.True(Get<Animator>("YggiJojo").GetCurrentAnimatorStateInfo(0).IsName("death"));
        Assert.Equal(1, PlayerPrefs.GetInt("Yggi"));
        Assert.Equal(0, Info.life);
        Run("quit");
        Restart();
        Run("load 3", "wait 0.1");
        Assert.True(Get<Animator>("YggiJojo").GetCurrentAnimatorStateInfo(0).IsName("death"));
    }

    [Fact]
    public void TheShopSellsWithinReachForScrewsUpToItsStockAndRestocks()
    {
        Info.screws = 11;
        // At 5 away the shop is out of reach; at 3 a glauboli costs 2 screws (11 to 9) and empties
        // the only stock slot until a restock within 60 s.
        Run("goto ShopGlauboli 5", "click ShopGlauboli");
        Assert.Equal(0, Info.glauboli);
        Run("goto ShopGlauboli 3", "click ShopGlauboli");
        Assert.Equal(1, Info.glauboli);
        Assert.Equal(9, Info.screws);
        Assert.False(Find("GlauboliItem0").activeSelf);
        Run("click ShopGlauboli");
        Assert.Equal(1, Info.glauboli);
        Run("wait 60");
        Assert.True(Find("GlauboliItem0").activeSelf);
        // 99 glauboli is the cap, so this buy is refused.
        Info.glauboli = 99;
        Run("click ShopGlauboli");
        Assert.Equal(99, Info.glauboli);
        // 9 screws are not enough for the generator; 20 are, and all 20 are spent.
        Run("goto ShopGenerator", "click ShopGenerator");
        Assert.False(Info.Generator);
        Info.screws = 20;
        Run("click ShopGenerator");
        Assert.True(Info.Generator);
        Assert.Equal(0, Info.screws);
    }

    [Fact]
    public void ABoughtWeaponShowsInTheMenuAndCanBeRemoved()
    {
        // The discus costs all 12 screws and goes into the right hand.
        Info.screws = 12;
        Run("goto ShopDiscus", "click ShopDiscus");
        Assert.Equal(2, Info.weaponID);
        Assert.Equal(0, Info.screws);
        Assert.Same(Info.RightHand.transform, Info.WeaponClone.transform.parent);
        Assert.Equal("Discus", Get<Image>("ImageWeapon").sprite.name);
        Assert.True(Find("ButtonRemove").activeSelf);
        Run("button PanelMain RemoveWeapon", "wait 0.1");
        Assert.Equal(0, Info.weaponID);
        Assert.False(Info.WeaponClone);
        Assert.Equal("Empty", Get<Image>("ImageWeapon").sprite.name);
        Assert.False(Find("ButtonRemove").activeSelf);
    }
}

public class DeathTests : WorldTest
{
    [Fact]
    public void DeathCostsTenMinutesBleedsAndRespawnsWithResets()
    {
        // Elevator, submarine and moonlight are moved off their defaults so the respawn has
        // something to reset.
        Get<ElevatorSystem>("Elevator").ChangeElevatorStatus(2);
        Get<SubmarineControl>("Submarine").transform.position = new Vector3(0, 60, 0);
        Get<SepticMoonLight>("SpetischerCollider").entityInMoonLight = Avatar;
        Avatar.GetComponent<GetDamage>().GetHit(30);
        Assert.Equal(70, Info.life);
        Assert.True(Avatar.GetComponent<AudioSource>().isPlaying);
        // An 80 hit from 70 stops at 0, not -10, and adds ten minutes, 600 s, to the game timer.
        Avatar.GetComponent<GetDamage>().GetHit(80);
        Assert.Equal(0, Info.life);
        Assert.InRange(Manager.GameTimer, 600, 602);
        Assert.Equal(0.3f, BleedBehavior.BloodAmount);
        Assert.True(Get<BleedBehavior>("Main Camera").autoFadeOut);
        // A hit on a dead avatar changes nothing.
        Avatar.GetComponent<GetDamage>().GetHit(10);
        Assert.Equal(0, Info.life);
        // 5 s after death the avatar respawns at full life at RespawnPoint with each of these
        // reset.
        Run("wait 5");
        Assert.Equal(100, Info.life);
        Assert.Equal(Find("RespawnPoint").transform.position, Avatar.transform.position);
        Assert.Equal(0, BleedBehavior.BloodAmount);
        Assert.Null(Get<SepticMoonLight>("SpetischerCollider").entityInMoonLight);
        Assert.Equal(1, Get<ElevatorSystem>("Elevator").ElevatorStatus);
        Assert.Equal(new Vector3(422.5f, 69, 753.5f), Find("Submarine").transform.position);
    }

    [Fact]
    public void TheKloKillsTwoSecondsAfterEntering()
    {
        // Alive at 1.9 s, dead by 2.1 s; the trigger flag clears within 6 s more.
        Run("enter KloPlus", "wait 1.9");
        Assert.Equal(100, Info.life);
        Assert.True(Get<Animator>("KloPlus").GetBool("trigger"));
        Run("wait 0.2");
        Assert.Equal(0, Info.life);
        Run("wait 6");
        Assert.False(Get<Animator>("KloPlus").GetBool("trigger"));
    }

    [Fact]
    public void TheKillColliderKillsTheAvatarAndEnemies()
    {
        // With a second name the enemy enters the trigger; without, the avatar.
        Run("enter KillCollider Enemy1");
        Assert.Equal(0, Get<NPC_Navigation>("Enemy1").life);
        Run("enter KillCollider");
        Assert.Equal(0, Info.life);
    }

    [Fact]
    public void TheWinfinTrapRemovesWinfinForGoodAndKillsTheAvatar()
    {
        // Winfin+ is destroyed and saved with Winfin set to 1.
        Run("enter WinfinDeathTrigger Winfin+", "wait 0.1");
        Assert.Null(Find("Winfin+"));
        Assert.Equal(1, PlayerPrefs.GetInt("Winfin"));
        Assert.NotNull(Find("WinfinDeathParticle(Clone)"));
        Run("enter WinfinDeathTrigger");
        Assert.Equal(0, Info.life);
    }

    [Fact]
    public void ThePestdoktorHurtsTwoEveryFourSecondsWhileInside()
    {
        // Damage comes at 4 s, 2 points a time, and stops once the avatar exits.
        Run("enter Pestdoktor", "wait 3.9");
        Assert.Equal(100, Info.life);
        Run("wait 0.2");
        Assert.Equal(98, Info.life);
        Run("exit Pestdoktor", "wait 8");
        Assert.Equal(98, Info.life);
    }
}
