// Stand-in for Unity's Transform: a pose relative to the parent, and the parent-child hierarchy.
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Keeps a local position, rotation and scale plus parent and child links, and derives world
    /// position and rotation by walking up the parents.
    /// </summary>
    public class Transform : Component {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform> ();
        public Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3 (1, 1, 1);

        /// <summary>
        /// Setting the parent keeps the local pose.
        /// </summary>
        public Transform parent {
            get { return parentTransform; }
            set {
                if (parentTransform != null) {
                    parentTransform.children.Remove (this);
                }
                // Unlike this stub, Unity's parent setter keeps the world pose and recomputes the
                // local one.
                parentTransform = value;
                if (value != null) {
                    value.children.Add (this);
                }
            }
        }

        /// <summary>
        /// A direct child by name.
        /// </summary>
        public Transform Find (string name) {
            // Unlike Unity's Find, a path such as a/b finds nothing here.
            return children.Find (child => child.name == name);
        }

        public Vector3 position {
            get { return parent == null ? localPosition : parent.ToWorld (localPosition); }
            set { localPosition = parent == null ? value : parent.ToLocal (value); }
        }

        public Quaternion rotation {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse (parent.rotation) * value; }
        }

        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler (value); }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }

        Vector3 ToWorld (Vector3 point) {
            Vector3 p = localRotation * new Vector3 (point.x * localScale.x, point.y * localScale.y, point.z * localScale.z) + localPosition;
            return parent == null ? p : parent.ToWorld (p);
        }

        Vector3 ToLocal (Vector3 point) {
            Vector3 p = Quaternion.Inverse (localRotation) * ((parent == null ? point : parent.ToLocal (point)) - localPosition);
            return new Vector3 (p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        /// <summary>
        /// Degrees about the object's own axes.
        /// </summary>
        public void Rotate (float xAngle, float yAngle, float zAngle) {
            localRotation = localRotation * Quaternion.Euler (new Vector3 (xAngle, yAngle, zAngle));
        }

        public void LookAt (Transform target, Vector3 worldUp) {
            rotation = Quaternion.LookRotation (target.position - position, worldUp);
        }
    }
}
