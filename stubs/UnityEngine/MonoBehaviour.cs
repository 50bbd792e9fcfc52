// Stand-in for the engine's MonoBehaviour: the Awake/Start/Update calls found by name, and coroutines.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        Func<bool> ready = () => true;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        // Runs the routine up to its next yield, once what it waits for is there.
        internal void Step()
        {
            if (done || !ready()) return;
            try { if (!routine.MoveNext()) { done = true; return; } }
            catch (Exception e) { Debug.LogError(e); done = true; return; }
            var wait = routine.Current;
            float now = Time.timeSinceLevelLoad;
            if (wait is WaitForSeconds w) ready = () => Time.timeSinceLevelLoad >= now + w.seconds;
            else if (wait is Coroutine c) ready = () => c.done;
            else if (wait is WWW www) ready = () => www.isDone;
            else { int frame = Engine.Frame; ready = () => Engine.Frame > frame; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Engine.Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Engine.Coroutines)
                if (ReferenceEquals(c.owner, this) && c.routine == routine) c.done = true;
        }

        internal void RunAwake()
        {
            if (awoken) return;
            awoken = true;
            Invoke("Awake");
        }

        internal void RunStart()
        {
            started = true;
            if (Call(Find("Start", Type.EmptyTypes)) is IEnumerator routine) StartCoroutine(routine);
        }

        // Calls a method of this script by name, whatever its visibility; false when it has none.
        internal bool Invoke(string methodName, params object[] args)
        {
            var types = Array.ConvertAll(args, a => a.GetType());
            var method = Find(methodName, types);
            Call(method, args);
            return method != null;
        }

        // As the engine does, an exception in a script is logged and the frame goes on.
        object Call(MethodInfo method, params object[] args)
        {
            try { return method?.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
        }

        MethodInfo Find(string methodName, Type[] types)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var method = t.GetMethod(methodName, flags, null, types, null);
                if (method != null) return method;
            }
            return null;
        }
    }
}
