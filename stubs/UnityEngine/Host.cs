// Not Unity's API: the host's side of the engine stand-in, for the example and the tests only. It
// plays the engine: wakes the scene, runs frames on its own clock, holds the mouse and keys, and
// unloads the scene so that each run starts clean.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public static class Host {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool playing;
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static long frame;
        private static double time;

        public static GameObject[] Active(string name) => objects.Where(g => g.activeSelf && g.name == name).ToArray();

        /// <summary>
        /// The first frame wakes the scene (Awake, OnEnable). Each frame: Start for new
        /// behaviours, triggers, Update, then the coroutines that are due.
        /// </summary>
        public static void Frame(float deltaTime = 0.02f) {
            if (!playing) {
                playing = true;
                foreach (var b in Behaviours(false))
                    if (!b.awake && b.gameObject.activeSelf)
                        b.Wake();
            }
            time += deltaTime;
            frame++;
            foreach (var b in Behaviours(true).Where(b => !b.started)) {
                b.started = true;
                b.Send("Start");
            }
            Physics.Triggers();
            foreach (var b in Behaviours(true).Where(b => b.started))
                b.Send("Update");
            foreach (var c in coroutines.ToList())
                if (c.frame < frame && time + 1e-6 >= c.wake && coroutines.Remove(c))
                    Step(c);
            Input.EndFrame();
        }

        public static void Run(float seconds) {
            for (double end = time + seconds; time + 1e-6 < end;)
                Frame();
        }

        public static void Press(Vector3 screen) {
            Input.mousePosition = screen;
            Input.down = Input.held = true;
        }

        public static void Move(Vector3 screen) { Input.mousePosition = screen; }

        public static void Release() {
            Input.up = true;
            Input.held = false;
        }

        public static void Key(KeyCode key) { Input.key = key; }

        /// <summary>
        /// OnDisable for what is enabled, then everything is destroyed and the stand-ins forget
        /// what they were asked.
        /// </summary>
        public static void Unload() {
            if (playing)
                foreach (var b in Behaviours(true))
                    b.Send("OnDisable");
            foreach (var g in objects) {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            coroutines.Clear();
            Physics.contacts.Clear();
            playing = false;
            Input.held = false;
            Input.EndFrame();
            Handheld.vibrations = 0;
            Social.reported.Clear();
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Resources.folder = Resources.Default;
        }

        private static List<MonoBehaviour> Behaviours(bool awake) =>
            objects.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awake == awake && (!awake || b.enabled)).ToList();

        internal static Coroutine Step(Coroutine c) {
            if (c.routine.MoveNext()) {
                c.frame = frame;
                c.wake = c.routine.Current is WaitForSeconds w ? time + w.seconds : 0;
                coroutines.Add(c);
            }
            return c;
        }

        /// <summary>
        /// A deactivated object stops its coroutines and drops its contacts.
        /// </summary>
        internal static void Forget(GameObject g) {
            coroutines.RemoveAll(c => c.owner.gameObject == g);
            Physics.contacts.RemoveWhere(p => p.Item1.gameObject == g || p.Item2.gameObject == g);
        }
    }
}
