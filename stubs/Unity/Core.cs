// Stand-in for the Unity engine's core (UnityEngine): objects, components, the message life cycle, invokes,
// coroutines and a frame loop that the host runs, so that the project's scripts run under plain .NET.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>Clones a GameObject with its components and children, as Unity does.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be passed: a component fails the cast, whereas Unity's
            // Instantiate also takes a component and clones its whole GameObject.
            GameObject clone = ((GameObject)(Object)original).Clone(null);
            clone.Refresh();
            return (T)(Object)clone;
        }

        /// <summary>The stand-in has one scene that is never unloaded, so nothing is to be kept.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public override string ToString()
        {
            // Unity's ToString adds the type in brackets after the name; this stub gives the bare
            // name.
            return name;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Unity gives a new GameObject a plain Transform; here every object gets a
            // RectTransform as its first component.
            AddComponent<RectTransform>();
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            Refresh();
        }

        /// <summary>Sends Awake, OnEnable and OnDisable down the tree wherever its activity changed.</summary>
        internal void Refresh()
        {
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                    behaviour.SetRunning(activeInHierarchy);
            }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Refresh();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                FrameLoop.behaviours.Add(behaviour);
                behaviour.SetRunning(activeInHierarchy);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>Depth first, this object first; inactive children are searched too.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            // Unity's overloads without includeInactive, this one and GetComponentInChildren,
            // leave inactive objects out.
            return GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        /// <summary>Depth first, this object first; inactive children are searched too.</summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.children.Count; i++)
                found = transform.children[i].gameObject.GetComponentInChildren<T>();
            return found;
        }

        public void SendMessage(string methodName, object value)
        {
            // Unlike Unity, this reaches every component, inactive objects included, and a missing
            // receiver passes silently instead of logging an error.
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = MonoBehaviour.FindMethod(component.GetType(), methodName, 1);
                if (method != null)
                    MonoBehaviour.Call(method, component, new object[] { value });
            }
        }

        internal GameObject Clone(Transform parent)
        {
            // Every cloned child gets the (Clone) suffix too; Unity adds it to the root only.
            GameObject clone = new GameObject(name + "(Clone)");
            clone.active = active;
            clone.components.Clear();
            foreach (Component component in components)
                clone.components.Add(component.CloneFor(clone));
            clone.transform.children.Clear();
            clone.transform.parentTransform = parent;
            if (parent != null)
                parent.children.Add(clone.transform);
            foreach (Transform child in transform.children)
                child.gameObject.Clone(clone.transform);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        internal Component CloneFor(GameObject owner)
        {
            // MemberwiseClone leaves list, array and object fields shared with the original, where
            // Unity copies serialized fields and remaps references inside the cloned hierarchy.
            Component clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            if (clone is Transform transformClone)
                transformClone.children = new List<Transform>();
            if (clone is MonoBehaviour behaviour)
            {
                behaviour.ResetLifeCycle();
                FrameLoop.behaviours.Add(behaviour);
            }
            return clone;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// worldPositionStays is ignored, and position and rotation are plain fields with no parent
        /// space, unlike Unity's world-space properties.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            gameObject.Refresh();
        }

        public void Rotate(Vector3 eulers)
        {
            rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    /// <summary>
    /// No enabled property: a script cannot be switched off apart from its GameObject, as Unity
    /// allows.
    /// </summary>
    public class Behaviour : Component
    {
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingFor;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class MonoBehaviour : Behaviour
    {
        private bool awoken;
        private bool running;
        internal bool started;

        internal bool isRunning { get { return running; } }

        internal void ResetLifeCycle()
        {
            awoken = false;
            running = false;
            started = false;
        }

        internal void SetRunning(bool value)
        {
            if (value == running)
                return;
            if (value)
            {
                if (!awoken)
                {
                    awoken = true;
                    SendLifeCycle("Awake");
                }
                if (!gameObject.activeInHierarchy || running)
                    return;
                running = true;
                SendLifeCycle("OnEnable");
            }
            else
            {
                running = false;
                FrameLoop.coroutines.RemoveAll(c => c.owner == this);
                SendLifeCycle("OnDisable");
            }
        }

        internal void SendLifeCycle(string message)
        {
            MethodInfo method = FindMethod(GetType(), message, 0);
            if (method != null)
                Call(method, this, null);
        }

        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>Looked up once a type, as the frame loop asks for every script's Update on every frame.</summary>
        internal static MethodInfo FindMethod(Type type, string methodName, int parameters)
        {
            MethodInfo found;
            if (methods.TryGetValue((type, methodName, parameters), out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == parameters);
            }
            methods[(type, methodName, parameters)] = found;
            return found;
        }

        /// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
        internal static void Call(MethodInfo method, object target, object[] arguments)
        {
            try
            {
                method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        public void Invoke(string methodName, float time)
        {
            FrameLoop.invokes.Add(new FrameLoop.PendingInvoke { owner = this, methodName = methodName, time = Time.time + time, rate = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            FrameLoop.invokes.Add(new FrameLoop.PendingInvoke { owner = this, methodName = methodName, time = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            FrameLoop.invokes.RemoveAll(i => i.owner == this && i.methodName == methodName);
        }

        /// <summary>Runs the routine at once up to its first yield, then on the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unity refuses to start a coroutine on an inactive object and logs an error; this
            // stub runs it anyway.
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            FrameLoop.Resume(coroutine);
            return coroutine;
        }
    }

    /// <summary>
    /// The host's frame loop (Unity has no such member: its player runs the frames). Time is the loop's own,
    /// so a two-minute round can pass in a moment.
    /// </summary>
    public static class FrameLoop
    {
        internal class PendingInvoke
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal float time;
            internal float rate;
        }

        public static float frameTime = 1f / 30f;

        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs frames until that many seconds of the loop's time have passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end - frameTime / 2)
                Step();
        }

        /// <summary>Forgets every object, invoke and coroutine: a new scene starts from nothing.</summary>
        public static void Reset()
        {
            behaviours.Clear();
            invokes.Clear();
            coroutines.Clear();
        }

        private static void Step()
        {
            Time.deltaTime = frameTime;
            Time.time += frameTime;

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.isRunning && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.SendLifeCycle("Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.isRunning && behaviour.started)
                    behaviour.SendLifeCycle("Update");
            }

            foreach (PendingInvoke invoke in invokes.ToArray())
            {
                if (invoke.time > Time.time || !invokes.Contains(invoke))
                    continue;
                if (invoke.rate < 0)
                    invokes.Remove(invoke);
                else
                    invoke.time += invoke.rate;
                invoke.owner.SendLifeCycle(invoke.methodName);
            }

            ResumeWaiting(c => !(c.waitingFor is WaitForEndOfFrame));
            ResumeWaiting(c => c.waitingFor is WaitForEndOfFrame);
        }

        private static void ResumeWaiting(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine coroutine in coroutines.Where(ready).ToArray())
            {
                if (!coroutines.Remove(coroutine))
                    continue;
                if (coroutine.waitingFor is WWW www)
                    www.WaitUntilDone();
                Resume(coroutine);
            }
        }

        internal static void Resume(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                    return;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return;
            }
            // Any yielded value other than a WWW or WaitForEndOfFrame resumes on the next frame;
            // Unity waits for a yielded Coroutine to finish.
            coroutine.waitingFor = coroutine.routine.Current;
            coroutines.Add(coroutine);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Plain fields that only Step advances, by frameTime; Unity's are read-only and follow
        /// real frame time.
        /// </summary>
        public static float time;
        public static float deltaTime;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
