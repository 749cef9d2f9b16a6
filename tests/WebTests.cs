/*
 * Runs the world tests against a local game server started on a free loopback port with a
 * temporary data folder, and checks the files the server writes there. Bug reports, finale high
 * scores and radar photos travel from scene buttons to the server, and each test then reads the
 * matching file back. The environment variable set in Serve is how the game finds the server.
 * Dispose clears it and stops the server so later tests are not pointed at a dead address.
 * OfflineTests instead points the game at an unused port and checks that failed posts leave the UI
 * usable.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The world with the game server stand-in running and GAME_SERVER_URL pointing at it.</summary>
public class WebTests : WorldTest
{
    readonly string data;
    readonly WebApplication server;

    // The server starts before the world, whose finale asks for the scores at once.
    public WebTests() : this(Serve(out var app, out var folder), app, folder) { }

    /// <summary>
    /// The port parameter only exists so Serve can run as a constructor argument; the app and
    /// folder come back through its out parameters into the readonly fields.
    /// </summary>
    WebTests(int port, WebApplication app, string folder)
    {
        server = app;
        data = folder;
    }

    static int Serve(out WebApplication app, out string folder)
    {
        // Binding to port 0 lets the OS choose a free port, which is read and released so the
        // server can take it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        folder = Directory.CreateTempSubdirectory().FullName;
        // The seeded scores are tab-separated seconds and name; 90061 seconds is 25*3600 + 1*60 +
        // 1, shown later as 25:01:01.
        File.WriteAllText(Path.Combine(folder, "highscores.txt"), "90061\tOtto\n100\tEva\n");
        app = GameServer.Start(port, folder);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", $"http://127.0.0.1:{port}");
        return port;
    }

    string Stored(string file)
    {
        var path = Path.Combine(data, file);
        // The server writes asynchronously, so this polls up to 50 times at 100 ms (about 5 s); if
        // the file never appears, ReadAllText throws.
        for (int i = 0; i < 50 && !File.Exists(path); i++) Thread.Sleep(100);
        return File.ReadAllText(path);
    }

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        server.StopAsync().Wait();
        base.Dispose();
    }

    [Fact]
    public void ABugReportOfTenCharactersArrivesAtTheServer()
    {
        Run("press F11", "button Bugreporter OpenUI", "button BugDescription set_text \"Die Tuer klemmt\"",
            "button Bugreporter ReportBug", "wait 0.1");
        Assert.Equal("Die Tuer klemmt\n", Stored("bugreports.txt"));
        Assert.False(Find("BugreportPanel").activeSelf);
    }

    [Fact]
    public void TheFinaleListsTheStoredScoresAndSendsTheNewOne()
    {
        // The list is sorted by time, shortest first: Eva's 100 s is 00:01:40 and ranks ahead of
        // Otto's 90061 s.
        Assert.Equal("1. Eva 00:01:40\n2. Otto 25:01:01", Get<Text>("HighScoreList").text);
        Get<GlobusSprengung>("GlobusStatue").isDestroyed = 1;
        foreach (var flag in new[] { "OnkelHarald", "Haunebu", "Yggi", "VanDestroyed", "Luna", "Hafen", "Winfin", "Eiswall", "KingFlo" })
            PlayerPrefs.SetInt(flag, 1);
        PlayerPrefs.SetInt("Gator", 10);
        Manager.GameTimer = 3725;
        Run("wait 107", "button HighScoreName set_text \"Max M\"", "button CanvasFinal SaveData", "wait 0.1");
        Assert.Equal(2, Engine.LoadedLevel);
        Assert.Equal(0, PlayerPrefs.GetInt("KingFlo"));
        // Stored already waits for the file to exist, but the file exists from the start, so this
        // loop waits until the new name is in it.
        for (int i = 0; i < 50 && !Stored("highscores.txt").Contains("Max M"); i++) Thread.Sleep(100);
        // Index 2 is the entry after the two seeded lines.
        var score = Stored("highscores.txt").Split('\n')[2].Split('\t');
        // GameTimer starts at 3725 and the 107 s wait adds to it, so the stored time must land
        // near 3725 + 107.
        Assert.InRange(float.Parse(score[0], System.Globalization.CultureInfo.InvariantCulture), 3725 + 106, 3725 + 108);
        Assert.Equal("Max M", score[1]);
    }

    [Fact]
    public void TheRadarPhotoIsUploadedWithSpeedAndNameAndThePanelCloses()
    {
        Run("goto BusPrefab 2", "click BusPrefab", "axis Vertical 1", "wait 5", "enter Radar BusCollider",
            "axis Vertical 0", "wait 8", "press Escape", "button RadarName set_text Rudi", "button CanvasRadar Finish", "wait 0.1");
        var entry = Stored("photos.txt").Trim().Split('\t');
        Assert.Equal("Rudi", entry[2]);
        Assert.InRange(float.Parse(entry[1], System.Globalization.CultureInfo.InvariantCulture), 66, 120);
        var png = File.ReadAllBytes(Path.Combine(data, "photos", entry[0]));
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4).ToArray());
        Assert.False(Find("RadarPanel").activeSelf);
        Assert.True(Find("CanvasStandard").activeSelf);
        Assert.Equal("", Get<Text>("RadarName").text);
    }
}

public class OfflineTests : WorldTest
{
    public OfflineTests() => Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);

    [Fact]
    public void WithoutTheServerTheReportFailsQuietlyAndTheRadarPanelStillCloses()
    {
        // Port 1 on loopback is used as an address where the test expects no server, so every post
        // fails.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:1");
        Run("button Bugreporter OpenUI", "button BugDescription set_text \"Die Tuer klemmt\"", "button Bugreporter ReportBug", "wait 0.1");
        Assert.Contains("There was an error posting the high score", output.ToString());
        // Opens the radar panel directly with a render texture instead of driving the bus past the
        // radar.
        Get<RadarUI>("CanvasRadar").ShowRadar(70, "shot", new RenderTexture(1280, 720, 24));
        Run("button CanvasRadar Finish", "wait 0.1");
        Assert.False(Find("RadarPanel").activeSelf);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
    }
}
