// The stand-in engine's own host API, small: register a scene builder by name, load a scene,
// step a frame of dt seconds, run for some seconds. The frame runs as the engine's does:
// mouse messages, Start, Update, coroutines, then end-of-frame destroys and scene loads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static Collider2D hovered, pressed;
        internal static bool Loading;
        internal static string PendingLevel;
        public static int Frame { get; private set; }
        public static readonly List<string> Errors = new List<string>();

        public static void Register(string scene, Action builder) { builders[scene] = builder; }

        public static void Load(string scene)
        {
            foreach (var o in Objects.ToList()) Remove(o);
            Coroutines.Clear();
            destroys.Clear();
            hovered = pressed = null;
            Application.loadedLevelName = scene;
            Time.timeSinceLevelLoad = 0;
            Debug.Log("LoadLevel " + scene);
            Loading = true;
            try { if (builders.TryGetValue(scene, out var build)) build(); }
            finally { Loading = false; }
            foreach (var o in Objects.Where(o => o.activeInHierarchy).ToList()) o.AwakeScripts();
        }

        public static void Step(float dt = 1 / 30f)
        {
            Frame++;
            Time.timeSinceLevelLoad += dt;
            MouseMessages();
            foreach (var b in Scripts().Where(b => !b.started).ToList()) if (b.Live()) b.RunStart();
            foreach (var b in Scripts()) if (b.Live()) b.Invoke("Update");
            foreach (var c in Coroutines.ToList()) c.Step();
            Coroutines.RemoveAll(c => c.done);
            Input.wasHeld = Input.mouseHeld;
            foreach (var d in destroys.Where(d => d.Value <= Time.timeSinceLevelLoad).ToList())
            {
                destroys.Remove(d);
                if (d.Key is GameObject g) Remove(g); else Remove((Component)d.Key);
            }
            if (PendingLevel != null)
            {
                var level = PendingLevel;
                PendingLevel = null;
                Load(level);
            }
        }

        public static void Run(float seconds, float dt = 1 / 30f)
        {
            for (float t = 0; t < seconds; t += dt) Step(dt);
        }

        // Asks every script for an engine message that takes an argument, as for OnApplicationPause(bool).
        public static void Broadcast(string message, object argument)
        {
            foreach (var b in Scripts()) if (b.Live()) b.Invoke(message, argument);
        }

        static List<MonoBehaviour> Scripts()
        {
            return Objects.SelectMany(o => o.Components).OfType<MonoBehaviour>().ToList();
        }

        static bool Live(this MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        static void MouseMessages()
        {
            var under = Physics2D.OverlapPoint(Input.mousePosition);
            if (under != hovered)
            {
                Send(hovered, "OnMouseExit");
                Send(hovered = under, "OnMouseEnter");
            }
            if (Input.GetMouseButtonDown(0)) Send(pressed = under, "OnMouseDown");
            else if (Input.mouseHeld) Send(pressed, "OnMouseDrag");
            else if (Input.GetMouseButtonUp(0)) { Send(pressed, "OnMouseUp"); pressed = null; }
        }

        static void Send(Collider2D target, string message)
        {
            if (target == null) return;
            foreach (var b in target.gameObject.Components.OfType<MonoBehaviour>().ToList()) b.Invoke(message);
        }

        internal static void DestroyLater(Object obj, float t)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.timeSinceLevelLoad + t));
        }

        static void Remove(Component c)
        {
            c.destroyed = true;
            StopCoroutines(c);
        }

        static void Remove(GameObject g)
        {
            if (g.destroyed) return;
            g.transform.parent = null;
            foreach (var t in g.transform.Subtree().ToList())
            {
                foreach (var c in t.gameObject.Components) Remove(c);
                t.gameObject.destroyed = true;
                Objects.Remove(t.gameObject);
            }
        }

        internal static void StopCoroutines(Object o)
        {
            foreach (var c in Coroutines)
                if (ReferenceEquals(c.owner, o) || ReferenceEquals(c.owner.gameObject, o)) c.done = true;
        }
    }
}
