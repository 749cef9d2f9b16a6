using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh Player with its own PlayerPrefs file for each test; the engine stand-in is one static
/// world, so the tests run one at a time.
/// </summary>
public abstract class PlayerTest : IDisposable
{
    protected readonly string prefsFile = Path.GetTempFileName();
    protected readonly StringWriter output = new StringWriter();
    protected Player player;

    protected PlayerTest() => player = new Player(prefsFile, output);

    /// <summary>Types the commands; a command the Player refuses fails the test.</summary>
    protected void Run(params string[] commands)
    {
        foreach (var command in commands) Assert.True(player.Run(command), "refused: " + command);
    }

    protected void Refused(string command) => Assert.False(player.Run(command), "ran: " + command);

    /// <summary>Starts the Player again on the same PlayerPrefs file, as a new session would.</summary>
    protected void Restart() => player = new Player(prefsFile, output);

    protected GameObject Find(string name) => player.Find(name);
    protected T Get<T>(string name) where T : class => player.Find(name).GetComponent<T>();

    public virtual void Dispose()
    {
        Assert.Empty(Engine.Errors);
        File.Delete(prefsFile);
    }
}
