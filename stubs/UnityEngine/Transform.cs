// Stand-in for the engine's Transform: parent and ordered children, positions as parent + local, scale, rotation.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 position
        {
            // World position is only the sum of local positions up the chain here, unlike Unity,
            // which also applies each parent's rotation and scale.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                var world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string name)
        {
            Transform found = this;
            foreach (var part in name.Split('/'))
                if ((found = found?.children.FirstOrDefault(c => c.name == part)) == null) return null;
            return found;
        }

        public Transform FindChild(string name) { return Find(name); }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal IEnumerable<Transform> Subtree()
        {
            return new[] { this }.Concat(children.ToList().SelectMany(c => c.Subtree()));
        }
    }
}
