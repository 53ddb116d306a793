// Stand-in for the Unity engine: a plain replacement for the parts of its object model that the
// game's scripts call (objects, game objects, components, transforms and behaviours). It is not
// the engine; the host in example/ builds the scenes that the engine would load.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string myName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return myName; }
            set { myName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>
        /// Copies the object with a shallow copy of each of its components, as a new root object.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.tag = original.tag;
            copy.transform.position = original.transform.position;
            // Children are not copied, and each copied component shares any list or object it
            // references with the original, unlike Unity, which clones the whole hierarchy.
            foreach (Component c in original.components)
            {
                if (!(c is Transform))
                {
                    copy.Attach(c.Copy());
                }
            }
            copy.SetActive(original.activeSelf);
            return copy;
        }

        /// <summary>The components of that type on active objects.</summary>
        public static T[] FindObjectsOfType<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject o in Engine.objects)
            {
                // Only the first component of the type on each object is found, where Unity
                // returns all of them.
                T c = o.GetComponent<T>();
                if (o.activeInHierarchy && c != null)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Removes the object and its children at the end of the frame, as Unity does.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // A component passed here is ignored and OnDestroy is never called, whereas Unity
            // destroys components too and calls OnDestroy.
            GameObject go = obj as GameObject;
            if (go != null)
            {
                Engine.toDestroy.Add(go);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go != null)
            {
                // A component is ignored and a child keeps its whole root, unlike Unity, which
                // keeps a component's game object and works only on root objects.
                go.transform.root.gameObject.kept = true;
            }
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            // Turning an object off calls no OnDisable here, unlike Unity.
            active = value;
            if (!was && activeInHierarchy)
            {
                Engine.Awaken(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            // Unity's serializer leaves no public List field null.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>) && f.GetValue(c) == null)
                {
                    f.SetValue(c, System.Activator.CreateInstance(f.FieldType));
                }
            }
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                Engine.behaviours.Add(b);
                if (activeInHierarchy && !Engine.loading)
                {
                    Engine.Enable(b);
                }
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found);
            }
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform myParent;
        public Vector3 position;

        public Transform parent
        {
            get { return myParent; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return myParent == null ? this : myParent.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform newParent)
        {
            if (myParent != null)
            {
                myParent.children.Remove(this);
            }
            myParent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string childName)
        {
            // Matches only a direct child's name; Unity also takes a path through several
            // children.
            return children.Find(c => c.name == childName);
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
    }

    /// <summary>
    /// A running coroutine: what it waits on, and when it may go on.
    /// </summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        IEnumerator routine;
        internal object waiting;
        internal int resumeFrame;
        internal double resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            // The engine resumes only from null, WaitForSeconds and WaitForEndOfFrame; a yielded
            // Coroutine or any other value stops the routine for good, whereas Unity waits for
            // that coroutine or for a frame.
            waiting = routine.Current;
            resumeFrame = Engine.frame + 1;
            WaitForSeconds wait = waiting as WaitForSeconds;
            if (wait != null)
            {
                resumeTime = Time.time + wait.seconds;
            }
        }
    }
}
