/*
 * Drives the simulated engine from text commands. The constructor resets Engine with the prefs
 * file, routes its log to the output, hooks scene building and quitting, registers resources and
 * loads scene 1. Run splits a line, echoes it and dispatches it through Execute; argument, format
 * and cast errors are printed and make Run return false. Commands that pass time go through Step,
 * which reports a scene change. The rest feed Input, send engine messages to objects found by
 * name, or use reflection to call, set and list public members of components. Ended turns true
 * through the Quitting hook and stops Wait.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part for the game's scripts: builds the scenes, feeds the typed input and runs the
/// frames. One command a line; see Help.
/// </summary>
public class Player
{
    public const string Help = @"commands:
  load N                      load scene N (1 intro, 2 menu, 3 world)
  wait S                      run S seconds of frames
  press KEY | hold KEY | release KEY   a KeyCode name (Space, Alpha1, Escape, Mouse0, Home, F11...)
  axis NAME V                 set an input axis (Vertical, Horizontal, ""Mouse X"", ""Mouse Y"", ""Mouse ScrollWheel"")
  click OBJ | mousedown OBJ | mouseup OBJ
  button OBJ METHOD [ARG]     a UI button: METHOD(ARG) on OBJ's component that has it
  enter OBJ [OTHER] | exit OBJ [OTHER]   trigger OBJ with OTHER's collider (default: the avatar)
  collide OBJ SPEED           OnCollisionEnter on OBJ at that relative speed
  goto OBJ [DIST]             put the avatar DIST (default 2) in front of OBJ, facing it
  show                        the screen: cameras, visible UI, visible 3D texts
  inspect OBJ                 OBJ's components and their public fields
  set OBJ FIELD VALUE         set a public field of OBJ's component that has it, as the Inspector does
  quit                        Application.Quit
OBJ is an object's name (quote names with spaces: ""Sky Dome""); avatar is the object tagged LocalAvatar.";

    readonly TextWriter output;
    /// <summary>
    /// Set only by the Quitting hook; Wait checks it before every frame, so a quit ends a long wait
    /// early.
    /// </summary>
    public bool Ended { get; private set; }

    public Player(string prefsFile, TextWriter output)
    {
        this.output = output;
        Engine.Reset(prefsFile);
        Engine.Log = output;
        Engine.SceneBuilder = Scenes.Build;
        Engine.Quitting = () => Ended = true;
        Scenes.RegisterResources();
        // Scene 1 loads here without the "scene N loaded" line that Step and the load command
        // print.
        Engine.LoadLevel(1);
    }

    public void Wait(float seconds)
    {
        // The frame count is the seconds divided by the frame time, rounded. With a deltaTime of
        // 0.02, wait 1 runs 50 frames and wait 0.005 runs none.
        int frames = (int)Math.Round(seconds / Time.deltaTime);
        for (int i = 0; i < frames && !Ended; i++) Step();
    }

    void Step()
    {
        // The level is read before and after the frame, so a load that happens during the frame is
        // reported once.
        int level = Engine.LoadedLevel;
        Engine.Step();
        if (Engine.LoadedLevel != level) output.WriteLine($"scene {Engine.LoadedLevel} loaded");
    }

    /// <summary>The active object with that name, else an inactive one; "avatar" is the LocalAvatar.</summary>
    public GameObject Find(string name)
    {
        // The tag is tried first. When nothing answers to LocalAvatar, the first object carrying
        // AvatarInformation is taken, with active objects ahead of inactive ones.
        if (name == "avatar")
            return GameObject.FindGameObjectWithTag("LocalAvatar") ?? Engine.SceneObjects
                .Where(g => g.GetComponent<AvatarInformation>() != null).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
        // OrderBy is stable, so among duplicate names with the same activity the first in
        // SceneObjects order wins.
        return Engine.SceneObjects.Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
    }

    /// <summary>
    /// Throws ArgumentException, which Run turns into a refusal. Passing active false lets inspect,
    /// set, goto and the second half of click reach inactive objects.
    /// </summary>
    GameObject Need(string name, bool active = true)
    {
        var g = Find(name);
        if (g == null) throw new ArgumentException($"no object named {name}");
        if (active && !g.activeInHierarchy) throw new ArgumentException($"{name} is not active");
        return g;
    }

    /// <summary>Runs one command; false when it is refused (no such object, key or argument...).</summary>
    public bool Run(string line)
    {
        var args = Split(line);
        // Blank lines and lines whose first token starts with # count as done and are not echoed.
        if (args.Length == 0 || args[0].StartsWith("#")) return true;
        output.WriteLine("> " + line.Trim());
        try
        {
            Execute(args);
            return true;
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException)
        {
            // Only these three kinds are caught: a bad name, number or conversion refuses the
            // command, while any other exception still escapes Run.
            output.WriteLine(e.Message);
            return false;
        }
    }

    void Execute(string[] a)
    {
        // Arg returns token i, else the fallback, else throws. The fallback is itself a token, so
        // Number(2, "2") parses "2" when no distance is given.
        string Arg(int i, string fallback = null) => a.Length > i ? a[i] : fallback ?? throw new ArgumentException("missing argument; try help");
        // The invariant culture makes 0.5 parse with a dot whatever the machine's locale.
        float Number(int i, string fallback = null) => float.Parse(Arg(i, fallback), CultureInfo.InvariantCulture);
        switch (a[0])
        {
            case "help": output.WriteLine(Help); break;
            // The cast truncates, so load 2.9 loads scene 2.
            case "load": Engine.LoadLevel((int)Number(1)); output.WriteLine($"scene {Engine.LoadedLevel} loaded"); break;
            case "wait": Wait(Number(1)); break;
            case "press":
                // The key is down for one frame and up for the next, so a script polling it sees
                // exactly one frame held.
                Input.SetKey(Key(Arg(1)), true);
                Step();
                Input.SetKey(Key(Arg(1)), false);
                Step();
                output.WriteLine($"pressed {Key(Arg(1))} for one frame");
                break;
            // Hold and release only change the key state; nothing runs until the next wait or
            // press.
            case "hold": Input.SetKey(Key(Arg(1)), true); break;
            case "release": Input.SetKey(Key(Arg(1)), false); break;
            case "axis": Input.SetAxis(Arg(1), Number(2)); break;
            case "click":
                Engine.Send(Need(Arg(1)), "OnMouseDown", false);
                // The second lookup accepts inactive objects, so the up message still arrives when
                // the down handler deactivated the object.
                Engine.Send(Need(Arg(1), false), "OnMouseUp", false);
                break;
            case "mousedown": Engine.Send(Need(Arg(1)), "OnMouseDown", false); break;
            case "mouseup": Engine.Send(Need(Arg(1)), "OnMouseUp", false); break;
            case "button": Button(Need(Arg(1)), Arg(2), a.Length > 3 ? a[3] : null); break;
            case "enter":
            case "exit":
                // The other collider defaults to the avatar's, even an inactive avatar. An object
                // without a Collider refuses the command.
                var other = Need(Arg(2, "avatar"), false).GetComponent<Collider>() ?? throw new ArgumentException("it has no collider");
                Engine.Send(Need(Arg(1)), a[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit", true, other);
                break;
            case "collide":
                var target = Need(Arg(1));
                // The collision is synthetic: the given speed becomes the z of relativeVelocity,
                // and the only contact point is the target's own position.
                Engine.Send(target, "OnCollisionEnter", true, new Collision
                {
                    relativeVelocity = new Vector3(0, 0, Number(2)),
                    contacts = new[] { new ContactPoint { point = target.transform.position } }
                });
                break;
            case "goto": Goto(Need(Arg(1), false), Number(2, "2")); break;
            case "show": Show(); break;
            case "inspect": Inspect(Need(Arg(1), false)); break;
            case "set": Set(Need(Arg(1), false), Arg(2), Arg(3)); break;
            case "quit": Application.Quit(); break;
            default: throw new ArgumentException($"unknown command {a[0]}; try help");
        }
    }

    /// <summary>
    /// Case-insensitive, so space and SPACE both give KeyCode.Space; an unknown name becomes an
    /// ArgumentException.
    /// </summary>
    static KeyCode Key(string name) => Enum.TryParse<KeyCode>(name, true, out var k) ? k : throw new ArgumentException($"no key {name}");

    /// <summary>
    /// Odd-numbered pieces of the split on the quote are the quoted parts and stay whole; the rest
    /// split on spaces. For example, goto "Sky Dome" 3 gives goto, Sky Dome and 3, and an empty
    /// pair of quotes gives an empty token.
    /// </summary>
    static string[] Split(string line)
    {
        var parts = line.Trim().Split('"');
        var result = new System.Collections.Generic.List<string>();
        for (int i = 0; i < parts.Length; i++)
            if (i % 2 == 1) result.Add(parts[i]);
            else result.AddRange(parts[i].Split(' ', StringSplitOptions.RemoveEmptyEntries));
        return result.ToArray();
    }

    void Button(GameObject target, string method, string arg)
    {
        // The first MonoBehaviour with a public instance method of that name wins. A parameterless
        // method ignores arg; otherwise arg is converted to the first parameter's type with the
        // invariant culture, and a missing arg refuses the command.
        foreach (var c in target.GetComponents<MonoBehaviour>())
        {
            var m = c.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
            if (m == null) continue;
            var ps = m.GetParameters();
            var args = ps.Length == 0 ? null : new[] { Convert.ChangeType(arg ?? throw new ArgumentException("missing argument"), ps[0].ParameterType, CultureInfo.InvariantCulture) };
            try
            {
                m.Invoke(c, args);
                output.WriteLine($"called {c.GetType().Name}.{method}({arg})");
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown inside the called method is recorded in Engine.Errors and
                // printed, but the command still counts as run.
                Engine.Errors.Add(e.InnerException);
                output.WriteLine($"Exception in {c.GetType().Name}.{method}: {e.InnerException}");
            }
            return;
        }
        throw new ArgumentException($"{target.name} has no {method}");
    }

    void Set(GameObject target, string field, string value)
    {
        // As in the Inspector, the first component with a public instance field of that name is
        // changed. Convert.ChangeType handles numbers, bools and strings; a type a string can't
        // convert to, such as a Unity object, raises InvalidCastException, which Run reports. The
        // value is read back for the echo.
        foreach (var c in target.GetComponents<Component>())
        {
            var f = c.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance);
            if (f == null) continue;
            f.SetValue(c, Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture));
            output.WriteLine($"{target.name}: {c.GetType().Name}.{field}={Value(f.GetValue(c))}");
            return;
        }
        throw new ArgumentException($"{target.name} has no {field}");
    }

    void Goto(GameObject target, float distance)
    {
        var avatar = Need("avatar", false);
        // The target's forward is flattened onto the ground. The avatar stands that far ahead of
        // the target at its own height and looks back along -ahead. For example, a target at
        // (10,0,0) facing +x with distance 2 puts the avatar at (12, y, 0) looking toward -x.
        var ahead = target.transform.forward;
        ahead.y = 0;
        // A target facing almost straight up or down has no usable flat forward, so world forward
        // is used instead.
        if (ahead.magnitude < 0.01f) ahead = Vector3.forward;
        var at = target.transform.position + ahead.normalized * distance;
        avatar.transform.position = new Vector3(at.x, avatar.transform.position.y, at.z);
        avatar.transform.rotation = Quaternion.LookRotation(-ahead);
        output.WriteLine($"avatar at {avatar.transform.position}, facing {target.name}");
    }

    void Show()
    {
        // Only enabled cameras on active objects are listed, and Camera.main is marked. Then comes
        // one line per active object that Describe finds something on, named by its full path.
        var cameras = Engine.SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>())
            .Where(c => c != null && c.enabled).Select(c => c == Camera.main ? c.name + " (main)" : c.name);
        output.WriteLine("cameras: " + string.Join(", ", cameras));
        foreach (var g in Engine.SceneObjects.Where(g => g.activeInHierarchy))
        {
            var shown = Describe(g);
            if (shown != null) output.WriteLine($"  {Path(g)}: {shown}");
        }
    }

    /// <summary>
    /// Only objects with a text, image, photo, slider or bar get a line. Position and z rotation
    /// are added after that check and only when non-zero, so bare UI containers are skipped. An
    /// empty TextMesh is skipped, but an empty Text shows as "".
    /// </summary>
    static string Describe(GameObject g)
    {
        var parts = new System.Collections.Generic.List<string>();
        if (g.GetComponent<Text>() is Text t) parts.Add($"\"{t.text}\"");
        if (g.GetComponent<TextMesh>() is TextMesh tm && tm.text != "") parts.Add($"3D \"{tm.text}\"");
        if (g.GetComponent<Image>() is Image i)
        {
            parts.Add("image" + (i.sprite ? " " + i.sprite.name : ""));
            if (i.fillAmount < 1) parts.Add($"fill {i.fillAmount:0.##}");
            if (i.color.a < 1) parts.Add($"alpha {i.color.a:0.##}");
        }
        if (g.GetComponent<RawImage>() is RawImage r) parts.Add("photo" + (r.texture ? $" {r.texture.width}x{r.texture.height}" : ""));
        if (g.GetComponent<Slider>() is Slider s) parts.Add($"slider {s.value:0.##}");
        if (g.GetComponent<MaskSliderUI>() is MaskSliderUI m) parts.Add($"bar {m.value:0.#}");
        if (parts.Count == 0) return null;
        if (g.transform is RectTransform rt)
        {
            if (rt.anchoredPosition.x != 0 || rt.anchoredPosition.y != 0) parts.Add($"at {rt.anchoredPosition}");
            if (rt.localEulerAngles.z != 0) parts.Add($"turned {rt.localEulerAngles.z:0.#}");
        }
        return string.Join(", ", parts);
    }

    /// <summary>
    /// Recurses up the parents: a Text under Canvas/Panel prints as Canvas/Panel/Text.
    /// </summary>
    static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

    void Inspect(GameObject g)
    {
        output.WriteLine($"{Path(g)}: {(g.activeInHierarchy ? "active" : "inactive")}, tag {g.tag}");
        output.WriteLine($"  Transform: position {g.transform.position}, rotation {g.transform.eulerAngles}, scale {g.transform.localScale}");
        // The Transform is printed above, and Skip(1) drops it, since Unity returns it first.
        foreach (var c in g.GetComponents<Component>().Skip(1))
        {
            var type = c.GetType();
            // Only a ToString declared on the type itself counts; an inherited override falls
            // through to the field listing.
            if (type.GetMethod("ToString", Type.EmptyTypes).DeclaringType == type)
            {
                output.WriteLine($"  {type.Name}: {c}");
                continue;
            }
            // Fields declared on UnityEngine.Object are left out. Properties are listed only for
            // types from the Engine's assembly, and only their own non-indexed ones.
            var fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => f.DeclaringType != typeof(UnityEngine.Object)).Select(f => f.Name + "=" + Value(f.GetValue(c)));
            var props = type.Assembly == typeof(Engine).Assembly
                ? type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Where(p => p.GetIndexParameters().Length == 0)
                    .Select(p => p.Name + "=" + Value(p.GetValue(c)))
                : Enumerable.Empty<string>();
            output.WriteLine($"  {type.Name}: {string.Join(", ", fields.Concat(props))}");
        }
    }

    /// <summary>
    /// A null or destroyed Unity object prints null through its bool conversion. Floats keep up to
    /// three decimals, and collections show at most twelve items, each formatted recursively. Case
    /// order matters: Transform, which is enumerable, hits the Unity object case and prints its
    /// name, and strings hit their case before IEnumerable, so they are not split into characters.
    /// </summary>
    static string Value(object v) => v switch
    {
        null => "null",
        UnityEngine.Object o => o ? o.name : "null",
        float f => f.ToString("0.###", CultureInfo.InvariantCulture),
        string s => $"\"{s}\"",
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Take(12).Select(Value)) + "]",
        _ => Convert.ToString(v, CultureInfo.InvariantCulture)
    };
}
