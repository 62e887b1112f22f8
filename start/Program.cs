// The start: plays the host's part that Unity plays for the game's scripts. It says which project classes each
// scene holds, loads the boot scene, runs frames paced to the wall clock and reads one typed command a line.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

static class Program
{
    /// <summary>
    /// The name used both to register the scene and to load it first.
    /// </summary>
    internal const string BootScene = "Boot";

    static int Main(string[] args)
    {
        // A first argument of stats-server runs that command and returns its exit code without
        // starting the game.
        if (args.Length > 0 && args[0] == "stats-server") return StatsServer.Command(args);
        bool fast = Array.IndexOf(args, "--fast") >= 0;
        // Unless a proxy is set, the game's posts go to the stats server's stand-in on this machine (port 8019).
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy")) && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("HTTP_PROXY")))
        {
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:8019");
        }
        var lines = new BlockingCollection<string>();
        // The thread is a background thread so a blocked read won't keep the process alive.
        // CompleteAdding at the end of input lets Run see IsCompleted and stop.
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true };
        reader.Start();
        Run(lines, fast, Console.Out);
        return 0;
    }

    // The scenes as the project's classes sit in them in Unity. Battle scenes are level art and load empty.
    internal static void RegisterScenes()
    {
        Engine.RegisterScene(BootScene, () =>
        {
            new GameObject("Step").AddComponent<Step>();
            new GameObject("AppForce").AddComponent<AppForce>();
            new GameObject("ExitGame").AddComponent<ExitGame>();
            new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
            new GameObject("FullScreen").AddComponent<FullScreen>();
        });
        Engine.RegisterScene("Main", () =>
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraMove>();
            new GameObject("MainUI").AddComponent<MainUI>().r_hecheng_effect = Resources.Load<GameObject>("Effects/hecheng");
            new GameObject("JsonSaveData").AddComponent<JsonSaveData>();
            // The music plays on awake, as its AudioSource is set in the editor.
            new GameObject("Musci").AddComponent<AudioSource>().Play();
            // These are empty objects that carry only their names.
            new GameObject("Light_main");
            new GameObject("Light_yello");
        });
    }

    // Runs the game until the input ends, `quit` or Application.Quit, then quits as Unity does (PlayerPrefs saved).
    internal static void Run(BlockingCollection<string> commands, bool fast, TextWriter output)
    {
        RegisterScenes();
        Engine.LoadFirstScene(BootScene);
        var clock = Stopwatch.StartNew();
        long frame = 0;
        int waitFrames = 0;
        while (!Engine.quit)
        {
            if (waitFrames == 0)
            {
                // In fast mode this waits for a line or the end of input, so frames advance only
                // per command or wait; otherwise it returns at once and frames keep running.
                commands.TryTake(out string line, fast ? -1 : 0);
                // The game stops only when input has ended and no line is left.
                if (line == null && commands.IsCompleted) break;
                if (line != null && !Execute(line.Trim(), output, ref waitFrames)) break;
            }
            else waitFrames--;
            Engine.Frame();
            frame++;
            if (!fast)
            {
                // Frame n is due at n times frameStep from the start. When the loop is behind it
                // doesn't sleep, so it catches up without skipping frames.
                var due = TimeSpan.FromSeconds(frame * Engine.frameStep) - clock.Elapsed;
                if (due > TimeSpan.Zero) Thread.Sleep(due);
            }
        }
        // Runs however the loop ended, whether by quit, end of input or Engine.quit.
        Engine.Shutdown();
        output.Flush();
    }

    static bool Execute(string line, TextWriter output, ref int waitFrames)
    {
        // At most three parts are kept, so in "type path some text" the spaces stay inside
        // parts[2].
        string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return true;
        try
        {
            switch (parts[0])
            {
                case "quit":
                    return false;
                case "wait":
                    // Rounded up to whole frames; for example, with a frameStep of 0.02 s, "wait
                    // 0.05" gives Ceiling(2.5) = 3 frames.
                    waitFrames = (int)Math.Ceiling(float.Parse(parts[1], CultureInfo.InvariantCulture) / Engine.frameStep);
                    break;
                case "click":
                    var target = Find(parts[1]);
                    if (!UiDriver.Tap(target)) output.WriteLine("can't tap " + parts[1] + ": " + UiDriver.Blocked(target));
                    break;
                case "drag":
                    var (from, to) = (Find(parts[1]), Find(parts[2]));
                    // The reason comes from the source first, then the target, and otherwise it is
                    // "not draggable".
                    if (!UiDriver.Drag(from, to)) output.WriteLine("can't drag " + parts[1] + ": " + (UiDriver.Blocked(from) ?? UiDriver.Blocked(to) ?? "not draggable"));
                    break;
                case "type":
                    // A type command with no text clears the field.
                    Find(parts[1]).text = parts.Length > 2 ? parts[2] : "";
                    break;
                case "key":
                    // An unknown key name makes Enum.Parse throw ArgumentException, which is
                    // reported below as a bad command.
                    var key = Enum.Parse<KeyCode>(parts[1]);
                    Input.SetKey(key);
                    UiDriver.Key(key);
                    break;
                case "touch":
                    UiDriver.Touch();
                    break;
                case "focus":
                    // "focus 1" gains focus, and any other value loses it.
                    Engine.Focus(parts[1] == "1");
                    break;
                case "screen":
                    output.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                    output.Write(UiDriver.Dump());
                    output.Flush();
                    break;
                default:
                    output.WriteLine("unknown command: " + line);
                    break;
            }
        }
        catch (MissingObject e)
        {
            output.WriteLine("nothing at " + e.Message);
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            output.WriteLine("bad command: " + line);
        }
        return true;
    }

    class MissingObject : Exception
    {
        public MissingObject(string path) : base(path) { }
    }

    /// <summary>
    /// Find throws instead of returning null, so every command reports an unknown path the same
    /// way.
    /// </summary>
    static FairyGUI.GObject Find(string path) => UiDriver.Find(path) ?? throw new MissingObject(path);
}
