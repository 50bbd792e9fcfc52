// Stand-in for the engine's UnityEngine.Object, Component and Behaviour: names, destroy-as-null, find and clone.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
        }

        public static void Destroy(Object obj) { Engine.DestroyLater(obj, 0f); }

        public static void Destroy(Object obj, float t) { Engine.DestroyLater(obj, t); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = (GameObject)original;
            var clone = new GameObject(source.name + "(Clone)") { tag = source.tag, layer = source.layer };
            clone.transform.position = position;
            clone.transform.localRotation = rotation;
            return clone;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.Components).OfType<T>().FirstOrDefault();
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public override bool Equals(object o) { return o is Object other ? this == other : IsNull(this) && o == null; }

        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Collider2D collider2D { get { return gameObject.collider2D; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
}
