// Stand-in for the game's web server: it stores bug reports, high scores and radar photos in a
// data folder and answers the high-score list from what it stored. Listens on 127.0.0.1.
// Start: dotnet run --project stubs/GameServer [port] [data folder]   (defaults 5080, GameServerData)
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class GameServer
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        var app = Start(port, args.Length > 1 ? args[1] : "GameServerData");
        Console.WriteLine($"game server stand-in on http://127.0.0.1:{port}");
        app.WaitForShutdown();
    }

    /// <summary>A time as FinalUI shows it: hours in full, then minutes and seconds.</summary>
    static string Clock(int seconds) => $"{seconds / 3600:00}:{seconds % 3600 / 60:00}:{seconds % 60:00}";

    public static WebApplication Start(int port, string folder)
    {
        Directory.CreateDirectory(Path.Combine(folder, "photos"));
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        var app = builder.Build();
        app.Urls.Add($"http://127.0.0.1:{port}");
        var scores = Path.Combine(folder, "highscores.txt");
        object writing = new object();
        void Append(string file, string line)
        {
            lock (writing) File.AppendAllText(Path.Combine(folder, file), line + "\n");
        }

        app.Use(async (context, next) =>
        {
            Console.WriteLine($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString}");
            await next();
        });
        app.MapGet("/pages/_1n53rtBu9.php", (string description) =>
        {
            Append("bugreports.txt", description.ReplaceLineEndings(" "));
            return "OK";
        });
        app.MapGet("/pages/_highscroreSave.php", (string name, string time) =>
        {
            Append("highscores.txt", float.Parse(time, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + "\t" + name.ReplaceLineEndings(" "));
            return "OK";
        });
        app.MapGet("/pages/_highscroreRaw.php", () =>
        {
            if (!File.Exists(scores)) return "";
            lock (writing)
                return string.Join("\n", File.ReadAllLines(scores).Select(l => l.Split('\t', 2))
                    .OrderBy(p => float.Parse(p[0], CultureInfo.InvariantCulture))
                    .Select((p, i) => $"{i + 1}. {p[1]} {Clock((int)float.Parse(p[0], CultureInfo.InvariantCulture))}"));
        });
        app.MapPost("/pages/_screenshot.php", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var file = form.Files["file"];
            var name = Path.GetFileName(file.FileName);
            using (var stored = File.Create(Path.Combine(folder, "photos", name))) await file.CopyToAsync(stored);
            Append("photos.txt", $"{name}\t{form["speed"]}\t{form["name"]}");
            return "OK";
        });
        app.Start();
        return app;
    }
}
