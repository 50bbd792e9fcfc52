// Stand-in for the engine's GameObject: components, tags, layers, activation and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        bool active = true;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            AddComponent<Transform>();
            if (inScene) Engine.Objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return GetComponent<Transform>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { var p = transform.parent; return active && !destroyed && (p == null || p.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            var subtree = transform.Subtree().Select(t => t.gameObject).ToList();
            var was = subtree.Where(o => o.activeInHierarchy).ToList();
            active = value;
            foreach (var o in subtree)
            {
                if (was.Contains(o) && !o.activeInHierarchy) Engine.StopCoroutines(o);
                if (!was.Contains(o) && o.activeInHierarchy && !Engine.Loading) o.AwakeScripts();
            }
        }

        internal void AwakeScripts()
        {
            foreach (var b in Components.OfType<MonoBehaviour>().ToList()) b.RunAwake();
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            return Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!Components.Any(c => r.type.IsInstanceOfType(c))) AddComponent(r.type);
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Components.Add(component);
            if (component is MonoBehaviour b && activeInHierarchy && !Engine.Loading) b.RunAwake();
            return component;
        }

        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (var b in Components.OfType<MonoBehaviour>().ToList())
                received |= b.Invoke(methodName);
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.Objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }
    }
}
