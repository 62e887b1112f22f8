// Runs the game through its start, as a process of its own on a save folder of its own, with typed commands.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

sealed class GameRun
{
    public readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"));
    public string Log = "";

    public GameRun()
    {
        Directory.CreateDirectory(dataDir);
    }

    string PrefsFile => Path.Combine(dataDir, "PlayerPrefs.json");

    // Plays the commands (frames as fast as they go), then quits; returns what the start printed.
    public string Play(params string[] commands) => Play(null, commands);

    public string Play(Action<ProcessStartInfo> setup, params string[] commands)
    {
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Game.dll") + "\" --fast")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        info.Environment["GAME_DATA_DIR"] = dataDir;
        info.Environment.Remove("http_proxy");
        info.Environment.Remove("HTTP_PROXY");
        setup?.Invoke(info);
        using var process = Process.Start(info);
        var err = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEndAsync();
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        Assert.True(process.WaitForExit(120_000), "the game did not quit");
        Log = err.Result;
        Assert.Equal(0, process.ExitCode);
        Assert.DoesNotContain("ERROR: System.", Log);
        return output.Result;
    }

    public JObject Prefs => JObject.Parse(File.ReadAllText(PrefsFile));

    public int Int(string key) => (int)Prefs[key];
    public string Str(string key) => (string)Prefs[key];

    // Changes the save between runs, as time passing or an earlier session would have left it.
    public void Edit(Action<JObject> change)
    {
        var prefs = Prefs;
        change(prefs);
        File.WriteAllText(PrefsFile, prefs.ToString());
    }

    // The line of a `screen` dump that names the object, e.g. Line(screen, "txt_jinbi").
    public static string Line(string screen, string name) =>
        screen.Split('\n').FirstOrDefault(l => l.TrimStart().StartsWith(name + " ") || l.Trim() == name);
}
