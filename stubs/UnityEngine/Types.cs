// Stand-in for the Unity engine, not Unity: maths, camera, rendering, input, files and the
// device and service parts, with only the members that the game's scripts, the example and the
// tests call. The device and service stand-ins keep what they were asked for tests to read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public record struct Vector3(float x, float y, float z) {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public record struct Color(float r, float g, float b, float a) {
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    }

    public record struct Color32(byte r, byte g, byte b, byte a) {
        /// <summary>
        /// Converts without clamping, while Unity clamps each channel to 0..1 before scaling, so a
        /// channel outside that range gives a different byte here.
        /// </summary>
        public static implicit operator Color32(Color c) =>
            new Color32((byte)MathF.Round(c.r * 255), (byte)MathF.Round(c.g * 255), (byte)MathF.Round(c.b * 255), (byte)MathF.Round(c.a * 255));
    }

    public static class Mathf {
        public static float Round(float f) => MathF.Round(f);
        public static float Ceil(float f) => MathF.Ceiling(f);
    }

    public static class Random {
        private static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Screen {
        /// <summary>
        /// Fixed at 1080 by 1920 here, while Unity reports the real screen size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    /// <summary>
    /// An orthographic camera looking along +z.
    /// </summary>
    public class Camera : Behaviour {
        public float orthographicSize = 5;

        public static Camera main =>
            Host.objects.Where(g => g.activeSelf && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        private float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p) {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfWidth, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w) {
            var c = transform.position;
            return new Vector3(((w.x - c.x) / HalfWidth + 1) / 2 * Screen.width, ((w.y - c.y) / orthographicSize + 1) / 2 * Screen.height, w.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1));
    }

    public class LineRenderer : Component {
        private Vector3[] positions = new Vector3[0];
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Material : Object {
        public Color color;
        public void SetColor(string propertyName, Color value) {
            // Any property other than _Color is ignored here, while Unity stores it on the
            // material.
            if (propertyName == "_Color")
                color = value;
        }
    }

    public class Animator : Behaviour {
        public string lastTrigger;
        public void SetTrigger(string triggerName) { lastTrigger = triggerName; }
    }

    public class ParticleSystem : Component {
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void PlayOneShot(AudioClip clip) { played.Add(clip); }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    /// <summary>
    /// The mouse; a phone's touch arrives as the mouse. The host sets it.
    /// </summary>
    public static class Input {
        internal static bool down, held, up;
        internal static KeyCode key;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode k) => k != KeyCode.None && k == key;

        internal static void EndFrame() {
            down = up = false;
            key = KeyCode.None;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application {
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Starts as the current directory here rather than Unity's per-application data folder.
        /// </summary>
        public static string persistentDataPath = Environment.CurrentDirectory;
    }

    public class TextAsset : Object {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    /// <summary>
    /// Loads the files of the build's Resources folder, found by their path without the extension.
    /// </summary>
    public static class Resources {
        internal static readonly string Default = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string folder = Default;

        public static T Load<T>(string path) where T : Object {
            string file = Directory.GetFiles(Path.Combine(folder, Path.GetDirectoryName(path)), Path.GetFileName(path) + ".*").FirstOrDefault();
            // Any type but TextAsset gives null here, and a missing folder makes
            // Directory.GetFiles throw, while Unity returns null for a path it cannot find.
            return file == null ? null : new TextAsset(File.ReadAllText(file)) as T;
        }
    }

    /// <summary>
    /// The phone's vibrator: counts the vibrations asked for.
    /// </summary>
    public static class Handheld {
        public static int vibrations;
        public static void Vibrate() { vibrations++; }
    }

    /// <summary>
    /// Google Play Games sign-in and achievements: sign-in succeeds, and each achievement reported
    /// is kept with its progress.
    /// </summary>
    public static class Social {
        public static readonly LocalUser localUser = new LocalUser();
        public static readonly List<(string id, double progress)> reported = new List<(string id, double progress)>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            reported.Add((achievementID, progress));
            callback(true);
        }
    }

    public class LocalUser {
        public void Authenticate(Action<bool> callback) { callback(true); }
    }
}
