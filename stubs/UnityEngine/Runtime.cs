// Stand-in for the Unity engine: Time, Input, Screen, Application, SystemInfo, Debug, JsonUtility, Handheld,
// scene management and UnityEngine.UI.Text.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }

    public enum KeyCode { D = 100, G = 103, K = 107, L = 108, P = 112, S = 115, Escape = 27 }

    // Key and mouse presses set by the start: down for the frame they are given to, up the frame after.
    public static class Input
    {
        /// <summary>
        /// Only one key and one mouse button can be down per frame, and a second SetKey before
        /// BeginFrame replaces the first; Unity tracks each key on its own.
        /// </summary>
        static KeyCode? keyNext, keyDown, keyUp;
        static int? mouseNext, mouseDown, mouseUp;

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyDown(KeyCode key) => keyDown == key;
        public static bool GetKeyUp(KeyCode key) => keyUp == key;
        public static bool GetMouseButtonDown(int button) => mouseDown == button;
        public static bool GetMouseButtonUp(int button) => mouseUp == button;

        internal static void SetKey(KeyCode key) { keyNext = key; }
        internal static void SetMouseButton(int button) { mouseNext = button; }

        internal static void BeginFrame()
        {
            keyDown = keyNext;
            mouseDown = mouseNext;
            keyNext = null;
            mouseNext = null;
        }

        internal static void EndFrame()
        {
            keyUp = keyDown;
            mouseUp = mouseDown;
            keyDown = null;
            mouseDown = null;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// A fixed pair of portrait sizes, where Unity lists what the display supports.
        /// </summary>
        public static Resolution[] resolutions => new[] { new Resolution { width = 720, height = 1280 }, new Resolution { width = 1080, height = 1920 } };

        public static void SetResolution(int w, int h, bool full)
        {
            // The new size shows at once; Unity applies a resolution change only when the current
            // frame ends.
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public static class Application
    {
        // GAME_DATA_DIR, else the user's local application data folder.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "merge-game");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void Quit() { Engine.quit = true; }
    }

    public enum SystemLanguage { Chinese = 6, English = 10, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41 }

    public static class SystemInfo
    {
        public static string deviceModel => "PC";

        public static string deviceUniqueIdentifier
        {
            get
            {
                using var sha = SHA1.Create();
                // Hashes the machine and user names, so the id stays the same for one account on
                // one machine, where Unity takes it from the device.
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("ERROR: " + message);
        public static void LogException(Exception exception) => Engine.LogException(exception);
    }

    public static class Handheld
    {
        // A device's vibration motor: the stand-in logs it.
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    public static class JsonUtility
    {
        // Public fields only, as Unity serialises a script.
        class FieldsOnly : DefaultContractResolver
        {
            /// <summary>
            /// Unity also writes private fields marked SerializeField; this resolver leaves them
            /// out.
            /// </summary>
            protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(Type type) =>
                new System.Collections.Generic.List<MemberInfo>(Array.FindAll(type.GetFields(BindingFlags.Public | BindingFlags.Instance), f => !f.IsDefined(typeof(NonSerializedAttribute))));
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        // The load happens at the end of the frame, as in Unity.
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestLoadAsync(sceneName);
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }
}
