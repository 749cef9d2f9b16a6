using System;

/// <summary>
/// Starts at scene 1 and runs one command a line from standard input (a piped file works the same).
/// PlayerPrefs are read from and written on quit to the file the setting PLAYERPREFS_FILE names.
/// </summary>
static class Program
{
    static void Main()
    {
        var prefs = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
        var player = new Player(string.IsNullOrEmpty(prefs) ? "PlayerPrefs.txt" : prefs, Console.Out);
        Console.WriteLine("scene 1 loaded; type help for the commands");
        string line;
        while (!player.Ended && (line = Console.ReadLine()) != null) player.Run(line);
    }
}
