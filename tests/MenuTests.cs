/*
 * Check the intro's fade and its way to the menu, how the command player answers bad commands, and
 * the character selection with new and saved games. Tests start from level 1, the intro, and read
 * Engine.LoadedLevel for each level change; xUnit builds a new instance per test, so the
 * CharacterSelectionTests constructor puts every test there on a fresh level 2.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : PlayerTest
{
    /// <summary>
    /// Alpha of the full-screen fade image, the measure of a fade's progress.
    /// </summary>
    float FadeAlpha => Get<Image>("FadeScreen").color.a;

    [Fact]
    public void IntroFadesInAndAKeyFadesOutToTheMenu()
    {
        Run("wait 2");
        Assert.InRange(FadeAlpha, 0.55f, 0.65f);
        // A key cuts the intro short: 0.4 s later alpha is 0.8..0.9, and within another second
        // level 2 is loaded.
        Run("press Space", "wait 0.4");
        Assert.InRange(FadeAlpha, 0.8f, 0.9f);
        Run("wait 1");
        Assert.Equal(2, Engine.LoadedLevel);
    }

    [Fact]
    public void AMistypedCommandIsAnsweredAndThePlayerGoesOn()
    {
        // A name with a space must be quoted and an unknown object is refused; neither ends the
        // player.
        Refused("axis Mouse X 90");
        Refused("button NoSuchObject Run");
        Run("axis \"Mouse X\" 90", "wait 0.1");
        Assert.Equal(90, Input.GetAxis("Mouse X"));
        Assert.False(player.Ended);
    }

    [Fact]
    public void IntroFadesOutByItselfAfter85Seconds()
    {
        // Without input the intro still holds level 1 at 84 s and has loaded level 2 by 88 s.
        Run("wait 84");
        Assert.Equal(1, Engine.LoadedLevel);
        Run("wait 4");
        Assert.Equal(2, Engine.LoadedLevel);
    }
}

public class CharacterSelectionTests : PlayerTest
{
    CharacterSelectionManager Manager => Get<CharacterSelectionManager>("CharacterSelectionManager");

    public CharacterSelectionTests() => Run("load 2");

    [Fact]
    public void NewGameWipesTheSaveShowsTheSelectionAndSpawnsModelZero()
    {
        // NewGame must wipe any save, so this 12 reads back as 0.
        PlayerPrefs.SetInt("Screws", 12);
        Run("button GameSelection NewGame", "wait 0.1");
        Assert.Equal(0, PlayerPrefs.GetInt("Screws"));
        Assert.True(Find("CharacterSelection").activeInHierarchy);
        Assert.False(Find("GameSelection").activeSelf);
        Assert.Equal("Vae lium(Clone)", Manager.ModelInstance.name);
        Assert.False(Manager.ModelInstance.GetComponent<AvatarController>().enabled);
        Assert.Equal(1, Manager.ModelInstance.GetComponent<Animator>().GetFloat("vSpeed"));
    }

    [Fact]
    public void ChangeCharacterTurnsTheOldModelAwayAndSpawnsTheNextOneLater()
    {
        Run("button GameSelection NewGame", "wait 1.5");
        var first = Manager.ModelInstance;
        Run("button CharacterSelectionManager ChangeCharacter", "wait 0.5");
        // y less 90 equals 90 to one decimal place, so the old model has turned to about 180
        // degrees, yet it stays the instance until the next one spawns at 1.1 s.
        Assert.Equal(90, first.transform.eulerAngles.y - 90, 1);
        Assert.Same(first, Manager.ModelInstance);
        Run("wait 0.6");
        Assert.Equal("Astroheini(Clone)", Manager.ModelInstance.name);
        Run("enter PresentationPoint Astroheini(Clone)");
        Assert.Equal("Astroheini", Get<Text>("TextAvatarName").text);
        Assert.Equal(0, Manager.ModelInstance.GetComponent<Animator>().GetFloat("vSpeed"));
    }

    [Fact]
    public void ChangeCharacterIsLockedAtStartAndBetweenChangesAndWraps()
    {
        // A change 0.5 s after NewGame is ignored, and so is one 1.5 s after an accepted change,
        // while changes 2.1 s apart are taken and wrap modelID back to 0.
        Run("button GameSelection NewGame", "wait 0.5", "button CharacterSelectionManager ChangeCharacter");
        Assert.Equal(0, Manager.modelID);
        Run("wait 0.6", "button CharacterSelectionManager ChangeCharacter", "wait 1.5", "button CharacterSelectionManager ChangeCharacter");
        Assert.Equal(1, Manager.modelID);
        for (int i = 0; i < 3; i++) Run("wait 2.1", "button CharacterSelectionManager ChangeCharacter");
        Run("wait 1.1");
        Assert.Equal(0, Manager.modelID);
        Assert.Equal("Vae lium(Clone)", Manager.ModelInstance.name);
    }

    [Fact]
    public void EnterWorldLoadsTheWorldWithTheChosenModel()
    {
        Run("button GameSelection NewGame", "wait 1.5", "button CharacterSelectionManager ChangeCharacter", "wait 2.1",
            "button CharacterSelectionManager ChangeCharacter", "wait 1.1", "button CharacterSelectionManager EnterWorld", "wait 0.1");
        Assert.Equal(3, Engine.LoadedLevel);
        Assert.Equal(2, StaticVar.modelID);
        Run("wait 5.1");
        Assert.Equal("Naddl", Get<AvatarInformation>("avatar").AvatarName);
    }

    [Fact]
    public void ASavedGameIsOfferedWithItsModelAndTimeAndResumes()
    {
        Assert.False(Find("OldGameButton").activeSelf);
        StaticVar.modelID = 3;
        // 65.5 s played as model 3 must read 00:01:00; modelID is then reset to 0 so the resumed
        // model can only come from the save.
        Run("load 3", "wait 65.5", "quit");
        Restart();
        Run("load 2", "wait 0.1");
        Assert.Equal("Spiel: Strohann - 00:01:00", Get<Text>("Text").text);
        StaticVar.modelID = 0;
        Run("button GameSelection OldGame", "wait 5.1");
        Assert.Equal(3, Engine.LoadedLevel);
        Assert.Equal("Strohann", Get<AvatarInformation>("avatar").AvatarName);
    }
}
