// Stand-in for Unity's player loop: the loaded scene, the lifecycle messages (OnEnable,
// OnDisable, Start, Update, LateUpdate, OnTriggerEnter2D) found by name, coroutines, 2D contacts,
// scene loading and Instantiate's copies. Not Unity: one frame runs in the order given in
// Frame below, with no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float until;
        }

        public static readonly List<GameObject> roots = new List<GameObject>();
        /// <summary>The player's part: builds the named scene's objects.</summary>
        public static Action<string> buildScene;
        public static string scene;
        internal static string pendingScene;
        private static bool loading;
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// The objects of the loaded scene, depth-first in order; with activeOnly, only those
        /// active in the hierarchy.
        /// </summary>
        public static IEnumerable<GameObject> Objects(bool activeOnly)
        {
            return roots.ToArray().SelectMany(root => Walk(root, activeOnly, false));
        }

        internal static IEnumerable<GameObject> Walk(GameObject gameObject, bool activeOnly, bool selfAlways)
        {
            if (activeOnly && !selfAlways && !gameObject.active)
            {
                yield break;
            }
            yield return gameObject;
            foreach (var child in gameObject.transform.children.ToArray())
            {
                foreach (var x in Walk(child.gameObject, activeOnly, false))
                {
                    yield return x;
                }
            }
        }

        private static List<MonoBehaviour> Live()
        {
            return Objects(true).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.live).ToList();
        }

        /// <summary>
        /// Sends OnEnable or OnDisable to each behaviour under gameObject whose enabled and active
        /// state has changed.
        /// </summary>
        internal static void Refresh(GameObject gameObject)
        {
            foreach (var x in Walk(gameObject, false, false).ToList())
            {
                foreach (var b in x.components.OfType<MonoBehaviour>().ToList())
                {
                    var want = !loading && b.enabled && x.activeInHierarchy;
                    if (want != b.live)
                    {
                        b.live = want;
                        Call(b, want ? "OnEnable" : "OnDisable");
                    }
                }
            }
        }

        internal static void Call(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
            {
                method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[key] = method;
            }
            // Exceptions from a message pass straight out of Frame; Unity logs them and carries on
            // with the other behaviours.
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }

        /// <summary>
        /// One frame: a pending scene load, the Start pass (including behaviours created during
        /// it), contacts, Update, coroutines, LateUpdate, end-of-frame coroutines; then time moves
        /// on and this frame's keys are released.
        /// </summary>
        public static void Frame()
        {
            if (pendingScene != null)
            {
                Load();
            }
            List<MonoBehaviour> fresh;
            while ((fresh = Live().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (var b in fresh.Where(b => b.live && !b.started))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            Physics2D.Step();
            foreach (var b in Live().Where(b => b.live && b.started))
            {
                Call(b, "Update");
            }
            RunRoutines(false);
            foreach (var b in Live().Where(b => b.live && b.started))
            {
                Call(b, "LateUpdate");
            }
            RunRoutines(true);
            // Time always advances by the fixed deltaTime of 1/60 s, not by real elapsed time as
            // in Unity.
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Input.pressed.Clear();
        }

        private static void Load()
        {
            var name = pendingScene;
            pendingScene = null;
            // Leaving a scene sends only OnDisable; Unity also sends OnDestroy to the unloaded
            // behaviours.
            foreach (var b in Live())
            {
                b.live = false;
                Call(b, "OnDisable");
            }
            roots.Clear();
            routines.Clear();
            loading = true;
            buildScene(name);
            loading = false;
            scene = name;
            foreach (var root in roots.ToArray())
            {
                Refresh(root);
            }
        }

        /// <summary>Runs the routine to its first yield at once.</summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Step(routine))
            {
                routines.Add(routine);
            }
        }

        private static bool Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                return false;
            }
            routine.frame = Time.frameCount;
            routine.until = Time.time + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
            return true;
        }

        private static void RunRoutines(bool endOfFrame)
        {
            foreach (var routine in routines.ToList())
            {
                var ready = routine.body.Current is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && routine.frame < Time.frameCount && Time.time >= routine.until;
                // A coroutine stops with its object's deactivation.
                if (!routine.owner.gameObject.activeInHierarchy || (ready && !Step(routine)))
                {
                    routines.Remove(routine);
                }
            }
        }

        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            var copy = Clone(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                for (var type = pair.Key.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Copies every field not marked NonSerialized, private ones included, and
                        // shares referenced lists and plain objects. Unity's Instantiate copies
                        // only serialized fields and duplicates serializable lists and classes.
                        if (!field.IsNotSerialized)
                        {
                            field.SetValue(pair.Value, Map(field.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            copy.transform.SetParent(parent);
            return copy;
        }

        private static GameObject Clone(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, false) { layer = source.layer, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Skip(1))
            {
                var twin = (Component)Activator.CreateInstance(component.GetType());
                twin.gameObject = copy;
                copy.components.Add(twin);
                map[component] = twin;
            }
            foreach (var child in source.transform.children)
            {
                Clone(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }

        private static object Map(object value, Dictionary<object, object> map)
        {
            if (value is Array array)
            {
                var twin = (Array)array.Clone();
                for (var i = 0; i < twin.Length; i++)
                {
                    twin.SetValue(Map(array.GetValue(i), map), i);
                }
                return twin;
            }
            return value != null && map.TryGetValue(value, out var mapped) ? mapped : value;
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime = 1f / 60;
        public static int frameCount;
    }
}
