// Stand-in for the Unity engine (not rebuilt): the frame loop Unity runs the scripts in.
// The host (the example, a test) calls Step once a frame: due Invokes, Start before a script's
// first Update, Update, then the coroutines whose wait is over. Lifecycle methods are found by
// name, private ones and overrides included, as Unity does. Reset gives a clean engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        private class Routine
        {
            public MonoBehaviour owner;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float wakeAt;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static float time;
        private static int frame;

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Step(float deltaTime)
        {
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            Time.realtimeSinceStartup = time;

            foreach (Invocation due in invokes.FindAll(i => i.at <= time))
            {
                invokes.Remove(due);
                if (due.owner)
                    Call(due.owner, due.method);
            }

            List<Behaviour> live = new List<Behaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                    live.AddRange(go.components.FindAll(c => c is Behaviour b && b.isEnabled).ConvertAll(c => (Behaviour)c));
            }
            foreach (Behaviour b in live)
            {
                if (b && b.isEnabled && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (Behaviour b in live)
            {
                if (b && b.isEnabled && b.started)
                    Call(b, "Update");
            }

            foreach (Routine r in routines.ToArray())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if (r.frame < frame && r.wakeAt <= time && !Advance(r))
                    routines.Remove(r);
            }
        }

        /// <summary>A clean engine: no objects, no routines or Invokes, time 0, empty PlayerPrefs.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            time = 0;
            frame = 0;
            Time.deltaTime = 0;
            Time.realtimeSinceStartup = 0;
            PlayerPrefs.DeleteAll();
            Screen.SetResolution(1080, 1920, true);
            SceneManagement.SceneManager.Reset();
        }

        internal static void Enable(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.destroyed || b.isEnabled)
                return;
            b.isEnabled = true;
            Call(b, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.isEnabled)
                return;
            b.isEnabled = false;
            Call(b, "OnDisable");
        }

        internal static void Start(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine { owner = owner };
            r.stack.Push(routine);
            if (Advance(r))
                routines.Add(r);
        }

        // Runs the routine to its next yield; false once it has ended.
        private static bool Advance(Routine r)
        {
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        r.stack.Pop();
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    return false;
                }
                if (top.Current is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                // null, WWW (loaded at once) and anything else resume next frame.
                r.wakeAt = top.Current is WaitForSeconds wait ? time + wait.seconds : time;
                r.frame = frame;
                return true;
            }
            return false;
        }

        internal static void Call(object target, string name)
        {
            Type type = target.GetType();
            string key = type.FullName + ":" + name;
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, an exception in a script is logged and the frame goes on.
                Debug.LogError(e.InnerException);
            }
        }
    }
}
