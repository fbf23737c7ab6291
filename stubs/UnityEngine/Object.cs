// Stand-in for Unity's scene objects (Object, GameObject, Component, Behaviour, MonoBehaviour):
// a plain scene of named objects holding components, which Engine runs frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    /// <summary>
    /// A GameObject joins Engine.Objects when built and holds its Transform as its first component;
    /// activity, Destroy and Find work on that list and the parent chain.
    /// </summary>
    public class Object {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// The first T on an object that is active in the hierarchy; a disabled component counts.
        /// </summary>
        public static T FindObjectOfType<T> () where T : Object {
            foreach (GameObject go in Engine.Objects) {
                T found = go.GetComponent<T> ();
                if (found != null && go.activeInHierarchy) {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// A deep copy named "name(Clone)"; fields and arrays of the copies that pointed into the
        /// original hierarchy point at the copies.
        /// </summary>
        public static GameObject Instantiate (GameObject original) {
            Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
            // Unlike Unity, which runs Awake and OnEnable on an active copy inside Instantiate,
            // the copy here waits for the next Engine.Frame.
            GameObject copy = CopyTree (original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map) {
                // Lifecycle state (MonoBehaviour) and the hierarchy (Transform) stay the copy's own.
                for (Type t = pair.Key.GetType (); t.IsSubclassOf (typeof (Component)) && t != typeof (Transform); t = t.BaseType) {
                    if (t == typeof (MonoBehaviour)) {
                        continue;
                    }
                    foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        f.SetValue (pair.Value, Remap (f.GetValue (pair.Key), map));
                    }
                }
            }
            return copy;
        }

        static GameObject CopyTree (GameObject original, Transform parent, Dictionary<Object, Object> map) {
            GameObject copy = new GameObject (original.name);
            copy.SetActive (original.activeSelf);
            copy.layer = original.layer;
            copy.tag = original.tag;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Skip (1)) {
                Component added = (Component)Activator.CreateInstance (c.GetType ());
                added.gameObject = copy;
                copy.components.Add (added);
                map[c] = added;
            }
            foreach (Transform child in original.transform.children.ToArray ()) {
                CopyTree (child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static object Remap (object value, Dictionary<Object, Object> map) {
            if (value is Object[] array) {
                array = (Object[])array.Clone ();
                for (int i = 0; i < array.Length; i++) {
                    array[i] = (Object)Remap (array[i], map);
                }
                return array;
            }
            if (value is Object o && map.TryGetValue (o, out Object copy)) {
                return copy;
            }
            return value;
        }

        /// <summary>
        /// The object and its children leave the scene.
        /// </summary>
        public static void Destroy (Object obj) {
            // Unity removes a component passed to it and waits for the frame's end; this cast
            // throws on a component, and the object leaves at once.
            GameObject go = (GameObject)obj;
            go.transform.parent = null;
            Remove (go);
        }

        static void Remove (GameObject go) {
            go.destroyed = true;
            Engine.Objects.Remove (go);
            foreach (Transform child in go.transform.children) {
                Remove (child.gameObject);
            }
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component> ();
        bool self = true;
        public int layer;
        public string tag = "Untagged";

        public GameObject (string name) {
            this.name = name;
            transform = AddComponent<Transform> ();
            Engine.Objects.Add (this);
        }

        public Transform transform { get; }

        public bool activeSelf { get { return self; } }

        public bool active { get { return activeInHierarchy; } }

        public bool activeInHierarchy {
            get { return self && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive (bool value) {
            // Unity runs OnEnable inside SetActive; here Engine calls it at the next frame, with
            // no OnDisable.
            self = value;
        }

        public T GetComponent<T> () {
            return components.OfType<T> ().FirstOrDefault ();
        }

        public T[] GetComponents<T> () {
            return components.OfType<T> ().ToArray ();
        }

        public T AddComponent<T> () where T : Component, new () {
            T added = new T ();
            added.gameObject = this;
            components.Add (added);
            return added;
        }

        /// <summary>
        /// Calls the named method on each component that has one.
        /// </summary>
        public void SendMessage (string methodName, object value = null) {
            bool received = false;
            foreach (Component c in components.ToArray ()) {
                MethodInfo m = c.GetType ().GetMethod (methodName, Engine.Methods);
                if (m != null) {
                    ParameterInfo[] p = m.GetParameters ();
                    Engine.Invoke (m, c, p.Length == 0 ? null : new object[] { value == null && p[0].HasDefaultValue ? p[0].DefaultValue : value });
                    received = true;
                }
            }
            if (!received) {
                Debug.LogError ("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// The first object that is active in the hierarchy with this name.
        /// </summary>
        public static GameObject Find (string name) {
            // A name only: Unity also takes a path such as "Canvas/UI_Garage", which matches
            // nothing here.
            return Engine.Objects.FirstOrDefault (go => go.name == name && go.activeInHierarchy);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T> () {
            return gameObject.GetComponent<T> ();
        }

        public bool CompareTag (string tag) {
            return gameObject.tag == tag;
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started, wasEnabled;
        internal readonly List<Routine> routines = new List<Routine> ();

        /// <summary>
        /// Runs the routine at once up to its first yield, then Engine resumes it each frame.
        /// </summary>
        public Coroutine StartCoroutine (IEnumerator routine) {
            Routine r = new Routine { body = routine };
            if (r.Step ()) {
                routines.Add (r);
            }
            return new Coroutine ();
        }
    }
}
