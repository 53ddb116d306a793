// Stand-in for the Unity engine: the frame loop that the engine runs and that the host and the
// tests drive here. It calls Awake, OnEnable, Start and Update by name as Unity does, resumes
// coroutines, removes destroyed objects and loads the scenes that the host registers.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Builds each scene's objects, by build index.</summary>
        public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<GameObject> toDestroy = new List<GameObject>();
        internal static bool loading;
        internal static bool inFrame;
        internal static int frame;
        internal static int pendingScene = -1;

        /// <summary>Forgets every object and resets the engine's clocks and input, for a new run.</summary>
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            pendingScene = -1;
            frame = 0;
            Time.time = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1f;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            Input.Clear();
            Debug.log.Clear();
            Application.openedURLs.Clear();
            Application.quit = false;
        }

        internal static void LoadScene(int index)
        {
            if (inFrame)
            {
                pendingScene = index;
                return;
            }
            foreach (GameObject o in objects.ToArray())
            {
                if (!o.transform.root.gameObject.kept)
                {
                    Remove(o);
                }
            }
            int first = behaviours.Count;
            loading = true;
            scenes[index]();
            loading = false;
            SceneManager.active = index;
            foreach (MonoBehaviour b in behaviours.GetRange(first, behaviours.Count - first))
            {
                if (b.gameObject.activeInHierarchy)
                {
                    Enable(b);
                }
            }
            if (SceneManager.sceneLoaded != null)
            {
                SceneManager.sceneLoaded(SceneManager.GetActiveScene());
            }
        }

        static void Remove(GameObject o)
        {
            foreach (Transform child in o.transform.children)
            {
                Remove(child.gameObject);
            }
            o.destroyed = true;
            objects.Remove(o);
            behaviours.RemoveAll(b => b.gameObject == o);
            coroutines.RemoveAll(c => c.owner.gameObject == o);
        }

        internal static void Awaken(GameObject go)
        {
            if (loading)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null)
                {
                    Enable(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Awaken(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Calls Awake the first time the script becomes active, then OnEnable each time it does, as
        /// Unity does.
        /// </summary>
        internal static void Enable(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            Call(b, "OnEnable");
        }

        /// <summary>
        /// Calls a message method found by name on the script's own class first, as Unity does.
        /// </summary>
        static void Call(MonoBehaviour b, string method)
        {
            for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try
                    {
                        m.Invoke(b, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    return;
                }
            }
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.gameObject.destroyed && b.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Runs one frame of the given length: Start, Update, the coroutines, the end of the frame.
        /// </summary>
        public static void Frame(float seconds)
        {
            inFrame = true;
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.awoken && !b.started && Live(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && Live(b))
                {
                    Call(b, "Update");
                }
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                bool due = co.waiting is WaitForSeconds ? Time.time >= co.resumeTime - 0.0001 : co.waiting == null && co.resumeFrame <= frame;
                if (due && !co.done && Live(co.owner))
                {
                    co.Step();
                }
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.waiting is WaitForEndOfFrame && co.resumeFrame <= frame + 1 && !co.done && Live(co.owner))
                {
                    co.Step();
                }
            }
            coroutines.RemoveAll(c => c.done || !Live(c.owner));
            foreach (GameObject o in toDestroy)
            {
                Remove(o);
            }
            toDestroy.Clear();
            Input.Clear();
            inFrame = false;
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
        }

        /// <summary>
        /// Runs frames until no coroutine, Start or scene load is left waiting, or the limit of game
        /// time is reached. While time stops, frames run only for a Start that is due, as in Unity.
        /// </summary>
        public static void Settle(float seconds = 0.1f, float limit = 120f)
        {
            float run = 0;
            do
            {
                Frame(seconds);
                run += seconds;
            }
            while (run < limit && ((Time.timeScale > 0 && coroutines.Count > 0) || behaviours.Exists(b => b.awoken && !b.started && Live(b))));
        }
    }
}
