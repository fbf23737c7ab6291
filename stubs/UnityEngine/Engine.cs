// Stand-in for Unity's player loop and services: frames of a fixed 1/60 s, coroutines, scene
// loading, the pressed key, PlayerPrefs in a text file, and the console for the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// The host's side: the start registers the scene builders (Unity's build settings), loads a
    /// scene, presses keys and runs frames.
    /// </summary>
    public static class Engine {
        public static readonly List<Action> Scenes = new List<Action> ();
        public static readonly List<GameObject> Objects = new List<GameObject> ();
        public static bool QuitRequested;
        internal static int frame;
        internal static int sceneToLoad = -1;
        internal static KeyCode? keyPressed, keyDown;
        internal const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<(Type, string), MethodInfo> lifecycle = new Dictionary<(Type, string), MethodInfo> ();

        public static void PressKey (KeyCode key) {
            keyPressed = key;
        }

        /// <summary>
        /// Destroys every object and builds the scene at that index.
        /// </summary>
        public static void Load (int index) {
            foreach (GameObject go in Objects.ToArray ()) {
                Object.Destroy (go);
            }
            Scenes[index] ();
        }

        /// <summary>
        /// Awake and OnEnable for all, then Start, then Update, then coroutines, on a snapshot of
        /// the scene; an object deactivated or destroyed earlier in the frame is skipped.
        /// </summary>
        public static void Frame () {
            keyDown = keyPressed;
            keyPressed = null;
            MonoBehaviour[] all = Objects.SelectMany (go => go.GetComponents<MonoBehaviour> ()).ToArray ();
            foreach (MonoBehaviour b in all) {
                if (b.gameObject.activeInHierarchy && !b.awoken) {
                    b.awoken = true;
                    Call (b, "Awake");
                }
                bool on = b.enabled && b.gameObject.activeInHierarchy;
                if (on && !b.wasEnabled) {
                    b.wasEnabled = true;
                    Call (b, "OnEnable");
                }
                else if (!on) {
                    b.wasEnabled = false;
                }
            }
            foreach (MonoBehaviour b in all) {
                if (b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy) {
                    b.started = true;
                    Call (b, "Start");
                }
            }
            foreach (MonoBehaviour b in all) {
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) {
                    Call (b, "Update");
                }
            }
            foreach (MonoBehaviour b in all) {
                foreach (Routine r in b.routines.ToArray ()) {
                    if (!b.gameObject.activeInHierarchy) {
                        b.routines.Clear ();
                    }
                    else if (frame >= r.resumeFrame && !r.Step ()) {
                        b.routines.Remove (r);
                    }
                }
            }
            keyDown = null;
            frame++;
            if (sceneToLoad >= 0) {
                int index = sceneToLoad;
                sceneToLoad = -1;
                Load (index);
            }
        }

        static void Call (MonoBehaviour b, string method) {
            Type type = b.GetType ();
            if (!lifecycle.TryGetValue ((type, method), out MethodInfo m)) {
                m = lifecycle[(type, method)] = type.GetMethod (method, Methods, null, Type.EmptyTypes, null);
            }
            if (m != null) {
                Invoke (m, b, null);
            }
        }

        /// <summary>
        /// A script's exception is logged and the frame goes on, as in Unity.
        /// </summary>
        internal static void Invoke (MethodInfo m, object target, object[] args) {
            try {
                m.Invoke (target, args);
            }
            catch (TargetInvocationException e) {
                Debug.LogError (e.InnerException);
            }
        }
    }

    class Routine {
        internal IEnumerator body;
        internal int resumeFrame;

        /// <summary>
        /// Runs to the next yield: null waits one frame, WaitForSeconds that many seconds of
        /// frames. False when the routine has ended.
        /// </summary>
        internal bool Step () {
            try {
                if (!body.MoveNext ()) {
                    return false;
                }
            }
            catch (Exception e) {
                Debug.LogError (e);
                return false;
            }
            WaitForSeconds wait = body.Current as WaitForSeconds;
            resumeFrame = Engine.frame + (wait == null ? 1 : Math.Max (1, (int)Math.Ceiling (wait.seconds * 60 - 0.001)));
            return true;
        }
    }

    public class Coroutine {
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds (float seconds) {
            this.seconds = seconds;
        }
    }

    public static class Time {
        public static float deltaTime { get { return 1f / 60f; } }

        public static float time { get { return Engine.frame / 60f; } }
    }

    public enum KeyCode {
        Escape = 27
    }

    public static class Input {
        public static bool GetKeyDown (KeyCode key) {
            return Engine.keyDown == key;
        }
    }

    /// <summary>
    /// Kept as "key=value" lines in PlayerPrefs.txt in the working folder; a missing key reads 0.
    /// </summary>
    public static class PlayerPrefs {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, int> prefs;

        static Dictionary<string, int> Prefs {
            get {
                if (prefs == null) {
                    prefs = File.Exists (FileName) ? File.ReadLines (FileName).Select (line => line.Split ('=')).ToDictionary (kv => kv[0], kv => int.Parse (kv[1])) : new Dictionary<string, int> ();
                }
                return prefs;
            }
        }

        public static int GetInt (string key) {
            Prefs.TryGetValue (key, out int value);
            return value;
        }

        public static void SetInt (string key, int value) {
            Prefs[key] = value;
            Save ();
        }

        public static void DeleteAll () {
            Prefs.Clear ();
            Save ();
        }

        static void Save () {
            File.WriteAllLines (FileName, Prefs.Select (kv => kv.Key + "=" + kv.Value));
        }
    }

    public static class Debug {
        public static void Log (object message) {
            Console.WriteLine (message);
        }

        public static void LogError (object message) {
            Console.WriteLine ("Error: " + message);
        }
    }

    public static class Application {
        public static void OpenURL (string url) {
            Console.WriteLine ("Open URL: " + url);
        }

        public static void Quit () {
            Engine.QuitRequested = true;
        }
    }

    public static class Random {
        static readonly System.Random random = new System.Random ();

        /// <summary>
        /// max is exclusive.
        /// </summary>
        public static int Range (int min, int max) {
            return random.Next (min, max);
        }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        /// <summary>
        /// The scene is loaded at the end of the frame.
        /// </summary>
        public static void LoadScene (int sceneBuildIndex) {
            Engine.sceneToLoad = sceneBuildIndex;
        }
    }
}
