// Stand-in for the Unity player loop: the scene's root objects, Awake/Start/Update/OnApplicationQuit
// called by reflection as Unity calls them, coroutines, Invokes and end-of-frame destroys, on a
// clock that the player sets from real time and tests step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Seconds since the scene loaded; WaitForSeconds and Invoke read it.</summary>
        public static float time;
        public static int frameCount;
        /// <summary>While true (the player building the scene) nothing is awoken.</summary>
        public static bool loading;
        /// <summary>Set by Application.Quit; the player ends after the frame.</summary>
        public static bool quitRequested;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

        internal class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        /// <summary>Empties the scene and the clock (a new run, or the next test).</summary>
        public static void Reset()
        {
            roots.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
            time = 0; frameCount = 0; quitRequested = false;
        }

        /// <summary>Takes a tree out of the scene: FindWithTag never sees it and it gets no calls.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.transform.parent = null;
            roots.Remove(go);
            foreach (GameObject g in Tree(go)) g.isPrefab = true;
            return go;
        }

        /// <summary>Ends the build: every active object of the scene gets Awake.</summary>
        public static void Load()
        {
            loading = false;
            foreach (GameObject root in roots.ToList()) if (root.activeInHierarchy) Awaken(root);
        }

        public static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        public static IEnumerable<GameObject> ActiveObjects()
        {
            return roots.ToList().SelectMany(ActiveTree);
        }

        static IEnumerable<GameObject> ActiveTree(GameObject go)
        {
            if (!go.active) yield break;
            yield return go;
            foreach (Transform child in go.transform)
                foreach (GameObject g in ActiveTree(child.gameObject)) yield return g;
        }

        static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects)
        {
            return objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        internal static void Awaken(GameObject go)
        {
            if (loading) return;
            foreach (MonoBehaviour b in Behaviours(ActiveTree(go)))
            {
                if (b.awoken) continue;
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (m == null) return;
            try { m.Invoke(b, null); }
            catch (Exception e) { Report(e.InnerException ?? e); }
        }

        /// <summary>An exception from a script is printed and the loop goes on, as in Unity.</summary>
        public static void Report(Exception e) { Debug.Log(e.ToString()); }

        /// <summary>One frame: Start, Update, due Invokes and coroutines, then the destroys.</summary>
        public static void Frame(float deltaTime)
        {
            time += deltaTime;
            frameCount++;
            List<MonoBehaviour> live = Behaviours(ActiveObjects());
            foreach (MonoBehaviour b in live)
                if (!b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
            foreach (MonoBehaviour b in live)
                if (!b.destroyed) Call(b, "Update");
            foreach (PendingInvoke due in invokes.Where(i => i.at <= time).OrderBy(i => i.at).ToList())
            {
                if (!invokes.Remove(due) || due.owner.destroyed) continue;
                MethodInfo m = due.owner.GetType().GetMethod(due.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                try { m.Invoke(due.owner, null); }
                catch (Exception e) { Report(e.InnerException ?? e); }
            }
            foreach (Coroutine co in coroutines.ToList())
                if (coroutines.Contains(co) && frameCount >= co.wakeFrame && time >= co.wakeAt) Step(co);
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
        }

        internal static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { coroutines.Remove(co); return; }
            var wait = co.routine.Current as WaitForSeconds;
            co.wakeAt = wait != null ? time + wait.seconds : time;
            co.wakeFrame = frameCount + 1;
        }

        static void DestroyNow(Object o)
        {
            var go = o as GameObject;
            if (o.destroyed) return;
            if (ReferenceEquals(go, null))
            {
                var c = (Component)o;
                c.gameObject.components.Remove(c);
                Forget(c);
                return;
            }
            go.transform.parent = null;
            roots.Remove(go);
            foreach (GameObject g in Tree(go).ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.components) Forget(c);
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            coroutines.RemoveAll(co => ReferenceEquals(co.owner, c));
            invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
        }

        /// <summary>What Application.Quit leads to: OnApplicationQuit on every active script.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours(ActiveObjects())) Call(b, "OnApplicationQuit");
        }
    }
}
