using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers the scene builders use to place objects and set their Inspector values. Art is blank:
/// a clip has only a length, a sprite only a name, a particle is an empty object.
/// </summary>
static class Build
{
    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        if (parent) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>An object outside the scene, to be instantiated by the scripts.</summary>
    public static GameObject Prefab(string name)
    {
        var g = new GameObject(name);
        Engine.MakePrefab(g);
        return g;
    }

    public static T Add<T>(this GameObject g, Action<T> init = null) where T : Component
    {
        var c = g.AddComponent<T>();
        init?.Invoke(c);
        return c;
    }

    public static GameObject Off(this GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    public static GameObject Tag(this GameObject g, string tag)
    {
        g.tag = tag;
        return g;
    }

    public static T Trigger<T>(this GameObject g, float size = 2) where T : Collider
    {
        var c = g.AddComponent<T>();
        c.isTrigger = true;
        if (c is BoxCollider b) b.size = Vector3.one * size;
        return c;
    }

    public static GameObject Box(this GameObject g, float sx, float sy, float sz)
    {
        g.Add<BoxCollider>(b => b.size = new Vector3(sx, sy, sz));
        return g;
    }

    public static GameObject Ui(string name, GameObject parent, float x = 0, float y = 0)
    {
        var g = new GameObject(name, typeof(RectTransform));
        if (parent) g.transform.parent = parent.transform;
        ((RectTransform)g.transform).anchoredPosition = new Vector2(x, y);
        return g;
    }

    public static Text Text(string name, GameObject parent, string text = "") => Ui(name, parent).Add<Text>(t => t.text = text);

    public static Image Image(string name, GameObject parent, string sprite = null) =>
        Ui(name, parent).Add<Image>(i => i.sprite = sprite == null ? null : Sprite(sprite));

    public static RectTransform Rect(this Component c) => (RectTransform)c.transform;

    public static AudioClip Clip(string name, float seconds = 2) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    public static Sprite Sprite(string name) => new Sprite { name = name };

    public static AudioSource Audio(this GameObject g, float clipSeconds = 0, bool loop = false) =>
        g.Add<AudioSource>(a => { a.clip = clipSeconds > 0 ? Clip(g.name + "Clip", clipSeconds) : null; a.loop = loop; });

    /// <summary>An empty object standing for a particle effect.</summary>
    public static GameObject Particle(string name, GameObject parent = null)
    {
        var g = parent ? Obj(name, parent) : Prefab(name);
        g.Add<ParticleSystem>();
        return g;
    }

    /// <summary>An object holding just an AudioSource, instantiated by the scripts to play a clip.</summary>
    public static GameObject SoundEmitter(string name = "SoundEmitter")
    {
        var g = Prefab(name);
        g.Add<AudioSource>();
        return g;
    }
}
