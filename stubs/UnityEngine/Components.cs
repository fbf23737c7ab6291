// Stand-in for Unity's built-in components and assets: the plain data the scripts set and read.
// There is no physics, drawing or audio device; a played sound is written to the console.
using System;

namespace UnityEngine {
    public class Rigidbody : Component {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public class Collider : Component {
        public bool enabled = true;
    }

    public class BoxCollider : Collider {
        public Vector3 size = new Vector3 (1, 1, 1);
    }

    public class MeshCollider : Collider {
        public bool convex;
    }

    public class WheelCollider : Collider {
    }

    public class MeshRenderer : Component {
        Material[] assigned = new Material[0];

        /// <summary>
        /// A copy of the array on get and on set.
        /// </summary>
        public Material[] materials {
            get { return (Material[])assigned.Clone (); }
            set { assigned = (Material[])value.Clone (); }
        }
    }

    public class Material : Object {
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        public void PlayOneShot (AudioClip clip) {
            Debug.Log ("Sound: " + clip.name);
        }
    }

    public struct LayerMask {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public static int NameToLayer (string layerName) {
            return Array.IndexOf (builtIn, layerName);
        }
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute (string header) {
        }
    }
}

namespace UnityEngine.UI {
    public class Image : Behaviour {
        public Color color = new Color (1, 1, 1, 1);
    }

    public class Text : Behaviour {
        public string text;
    }
}
