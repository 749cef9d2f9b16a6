/*
 * Builds the intro and menu scenes, and the avatar prefabs, as plain objects with their Inspector
 * values set. Intro places a camera and an opaque black image, which plays its own looping
 * 85-second clip and carries FadeScreen. Selection places a camera, a spawn point turned 90
 * degrees and a CharacterSelectionManager that receives a fresh set of Models. It also builds a
 * menu canvas, whose character panel and old-game button start inactive and are handed to
 * GameSelection. Last comes a presentation trigger that receives the avatar name text.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Scene 1 (the intro) and scene 2 (the menu with the character selection), and the four avatar
/// models both the menu and the world instantiate.
/// </summary>
static class Menu
{
    public static readonly string[] AvatarNames = { "Vae lium", "Astroheini", "Naddl", "Strohann" };

    public static void Intro()
    {
        Obj("Main Camera", null, 0, 1, -10).Tag("MainCamera").Add<Camera>();
        var canvas = Ui("CanvasIntro", null);
        var fade = Image("FadeScreen", canvas);
        fade.color = new Color(0, 0, 0, 1);
        fade.gameObject.Audio(85, true).Play();
        fade.gameObject.Add<FadeScreen>();
    }

    /// <summary>
    /// Each call makes a new set of prefabs, so every caller gets its own set. Index i of the
    /// result matches AvatarNames[i]. Every model is tagged LocalAvatar, so tag lookups find
    /// whichever one has been instantiated.
    /// </summary>
    public static GameObject[] Models()
    {
        var models = new GameObject[AvatarNames.Length];
        for (int i = 0; i < models.Length; i++)
        {
            var m = Prefab(AvatarNames[i]).Tag("LocalAvatar");
            m.Add<Animator>(a => a.applyRootMotion = true);
            m.Add<Rigidbody>();
            m.Add<CapsuleCollider>(c => c.center = new Vector3(0, 1, 0));
            m.Add<AudioSource>();
            m.Add<AvatarController>(c => c.rotationSpeed = 90);
            // Both children are placed in the model's local space: the camera target at head
            // height 1.7, and the hand forward and to the right.
            var target = Obj("CameraTargetingPosition", m, 0, 1.7f, 0);
            var hand = Obj("RightHand", m, 0.4f, 1.2f, 0.3f);
            m.Add<AvatarInformation>(a =>
            {
                // Add runs this init at once, before the loop advances, so i here is still this
                // model's index.
                a.AvatarName = AvatarNames[i];
                a.CameraTargetingPostion = target;
                a.RightHand = hand;
                a.geschwurbel = new[] { Clip("Geschwurbel1", 1.5f), Clip("Geschwurbel2", 2) };
            });
            m.Add<AvatarInteraction>();
            m.Add<GetDamage>(d => d.damageClip = Clip("Damage", 0.5f));
            models[i] = m;
        }
        return models;
    }

    public static void Selection()
    {
        Obj("Main Camera", null, 0, 1.6f, -6).Tag("MainCamera").Add<Camera>();
        var spawn = Obj("SpawnPoint", null, -3, 0, 0);
        spawn.transform.eulerAngles = new Vector3(0, 90, 0);
        var manager = Obj("CharacterSelectionManager").Add<CharacterSelectionManager>(m =>
        {
            m.SpawnPoint = spawn;
            m.Models = Models();
        });

        var canvas = Ui("CanvasMenu", null);
        // Starts inactive; GameSelection gets it below as CharacterSelection.
        var selection = Ui("CharacterSelection", canvas).Off();
        Text("ButtonChangeCharacter", selection, "Nächster Charakter");
        Text("ButtonEnterWorld", selection, "Welt betreten");
        var avatarName = Text("TextAvatarName", selection);

        var games = Ui("GameSelection", canvas);
        Text("ButtonNewGame", games, "Neues Spiel");
        // The old-game button starts inactive too, with its label as a child Text that
        // GameSelection also receives.
        var oldGame = Ui("OldGameButton", games).Off();
        var oldGameText = Text("Text", oldGame);
        games.Add<GameSelection>(g =>
        {
            g.CharacterSelectionManager = manager.gameObject;
            g.CharacterSelection = selection;
            g.OldGameButton = oldGame;
            g.OldGameButtonText = oldGameText;
        });

        var point = Obj("PresentationPoint", null, 0, 0, 0);
        point.Trigger<BoxCollider>();
        point.Add<PresentationPointCollider>(p => p.TextAvatarName = avatarName);
    }
}
