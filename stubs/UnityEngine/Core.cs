// Stand-in for the Unity engine, which is not here: objects, life cycle, frames, coroutines, input,
// time, saved values and scene loads, with only the members that src/ and the host example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool Destroyed;

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null);
        }

        // Clones the object with its children and components and wakes the clone if it is active.
        public static Object Instantiate(Object original, Transform parent)
        {
            // Only a GameObject can be cloned here; Unity's Instantiate also takes a single
            // component and clones its object.
            GameObject clone = Engine.Clone((GameObject)original, parent);
            clone.name = original.name + "(Clone)";
            Engine.Wake(clone);
            return clone;
        }

        public static void Destroy(Object obj)
        {
            // Only a GameObject is accepted here; Unity's Destroy also removes single components.
            Engine.Now.ToDestroy.Add((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).Kept = true;
        }

        internal Object Copy()
        {
            return (Object)MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> Components = new List<Component>();
        internal bool Kept;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Now.Objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Nothing is woken here, unlike Unity, where adding a component to an active object calls
        /// its Awake at once.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            if (value == active)
            {
                return;
            }
            if (!value && activeInHierarchy)
            {
                Engine.Stop(this);
            }
            active = value;
            if (value)
            {
                // Only Awake is sent on activation, and only the first time; Unity also sends
                // OnEnable every time an object becomes active.
                Engine.Wake(this);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool Started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(new Engine.Routine { Owner = this, Steps = routine });
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Now.Timers.Add(new Engine.Routine { Owner = this, Method = methodName, Due = Time.time + time });
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal List<Transform> Children = new List<Transform>();
        Transform parentTransform;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.rotation * localPosition + parent.position; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public int childCount { get { return Children.Count; } }

        // Setting the parent keeps the world position and rotation.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                SetParent(value);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        internal void SetParent(Transform value)
        {
            if (parentTransform != null)
            {
                parentTransform.Children.Remove(this);
            }
            parentTransform = value;
            if (value != null)
            {
                value.Children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            float yaw = (float)Math.Atan2(d.x, d.z) * Mathf.Rad2Deg;
            float pitch = -(float)Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
            rotation = Quaternion.Euler(pitch, yaw, 0f);
        }

        public IEnumerator GetEnumerator()
        {
            return Children.ToList().GetEnumerator();
        }
    }

    public class WaitForSeconds
    {
        internal float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.Now.DeltaTime; } }
        public static float time { get { return Engine.Now.Time; } }
        public static float timeScale { get { return Engine.Now.TimeScale; } set { Engine.Now.TimeScale = value; } }
    }

    public enum KeyCode { Space }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static Touch[] touches { get { return Engine.Now.Touches.ToArray(); } }
        public static int touchCount { get { return Engine.Now.Touches.Count; } }

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.Now.Keys.Contains(key);
        }
    }

    public static class Screen
    {
        // A phone held upright.
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/'); } }

        public static string persistentDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity3d", "Racer"); }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    // Saved values, one "key type value" line each in persistentDataPath/prefs.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string File { get { return Path.Combine(Application.persistentDataPath, "prefs"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (System.IO.File.Exists(File))
                    {
                        foreach (string line in System.IO.File.ReadAllLines(File))
                        {
                            int split = line.IndexOf(' ');
                            values[line.Substring(0, split)] = line.Substring(split + 1);
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            return Values.TryGetValue(key, out value) && value[0] == 'i' ? int.Parse(value.Substring(2)) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string value;
            return Values.TryGetValue(key, out value) && value[0] == 'f' ? float.Parse(value.Substring(2), System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Save(key, "i " + value);
        }

        public static void SetFloat(string key, float value)
        {
            Save(key, "f " + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save(null, null);
        }

        /// <summary>
        /// Every Set and DeleteAll rewrites the file at once; Unity keeps changes in memory until
        /// PlayerPrefs.Save is called or the application quits.
        /// </summary>
        static void Save(string key, string value)
        {
            if (key != null)
            {
                Values[key] = value;
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, Values.Select(pair => pair.Key + " " + pair.Value));
        }
    }

    // The player loop: a frame is 1/60 s; the host gives input, runs frames and builds scenes.
    internal class Engine
    {
        internal const float Frame = 1f / 60f;
        static Engine now;
        internal static Engine Now { get { return now ?? (now = new Engine()); } }

        internal List<GameObject> Objects = new List<GameObject>();
        internal List<GameObject> ToDestroy = new List<GameObject>();
        internal List<Routine> Routines = new List<Routine>();
        internal List<Routine> Timers = new List<Routine>();
        internal HashSet<(Collider, Collider)> Contacts = new HashSet<(Collider, Collider)>();
        internal List<Touch> Touches = new List<Touch>();
        internal HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        internal System.Random Random = new System.Random();
        internal float TimeScale = 1f;
        internal float DeltaTime;
        internal float Time;
        internal int Frames;
        internal string SceneToLoad;
        internal bool Building;

        internal class Routine
        {
            internal MonoBehaviour Owner;
            internal IEnumerator Steps;
            internal string Method;
            internal float Due;
            internal int AfterFrame;
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject root)
        {
            return root.Components.OfType<MonoBehaviour>().ToList()
                .Concat(root.transform.Children.ToList().SelectMany(child => Behaviours(child.gameObject)));
        }

        static bool Under(GameObject obj, GameObject root)
        {
            return obj == root || (obj.transform.parent != null && Under(obj.transform.parent.gameObject, root));
        }

        internal static void Send(object target, string method, params object[] args)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                info.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        // Awake for every behaviour under root that is now active in the hierarchy for the first time.
        internal static void Wake(GameObject root)
        {
            if (Now.Building)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in Behaviours(root))
            {
                if (!behaviour.Awoken && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.Awoken = true;
                    Send(behaviour, "Awake");
                }
            }
        }

        // A deactivated object's behaviours get OnDisable and their coroutines stop.
        internal static void Stop(GameObject root)
        {
            foreach (MonoBehaviour behaviour in Behaviours(root).Where(b => b.Awoken && b.enabled && b.gameObject.activeInHierarchy))
            {
                Send(behaviour, "OnDisable");
            }
            Now.Routines.RemoveAll(routine => Under(routine.Owner.gameObject, root));
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            bool building = Now.Building;
            Now.Building = true;
            GameObject clone = new GameObject(original.name);
            clone.tag = original.tag;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            clone.transform.SetParent(parent);
            foreach (Component component in original.Components.Where(c => !(c is Transform)))
            {
                // Every field is copied as it stands, so references to the original's children
                // still point at the original. Unity's Instantiate points references inside the
                // copied hierarchy at the copies.
                Component copy = (Component)component.Copy();
                copy.gameObject = clone;
                if (copy is MonoBehaviour)
                {
                    ((MonoBehaviour)copy).Awoken = ((MonoBehaviour)copy).Started = false;
                }
                clone.Components.Add(copy);
            }
            foreach (Transform child in original.transform.Children.ToList())
            {
                Clone(child.gameObject, clone.transform);
            }
            clone.SetActive(original.activeSelf);
            Now.Building = building;
            return clone;
        }

        internal static void Resume(Routine routine)
        {
            if (!routine.Steps.MoveNext())
            {
                return;
            }
            // Any other yielded value, null included, waits one frame; Unity gives other yield
            // values, such as a nested IEnumerator, their own waits.
            WaitForSeconds wait = routine.Steps.Current as WaitForSeconds;
            routine.Due = Now.Time + (wait == null ? 0f : wait.Seconds);
            routine.AfterFrame = Now.Frames;
            Now.Routines.Add(routine);
        }

        // Builds the named scene through the host, then wakes what it holds.
        internal static void Load(string scene)
        {
            foreach (GameObject obj in Now.Objects.Where(o => !Root(o).Kept).ToList())
            {
                Remove(obj);
            }
            Now.Building = true;
            SceneManagement.SceneManager.Builder(scene);
            Now.Building = false;
            foreach (GameObject obj in Now.Objects.ToList())
            {
                Wake(obj);
            }
        }

        static GameObject Root(GameObject obj)
        {
            return obj.transform.parent == null ? obj : Root(obj.transform.parent.gameObject);
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent, for destroyed and unloaded objects alike; Unity sends
        /// both.
        /// </summary>
        static void Remove(GameObject obj)
        {
            obj.Destroyed = true;
            Now.Objects.Remove(obj);
            Now.Routines.RemoveAll(routine => routine.Owner.gameObject == obj);
            Now.Timers.RemoveAll(routine => routine.Owner.gameObject == obj);
            obj.transform.SetParent(null);
        }

        // One frame: physics, Start (the first time) and Update, coroutines and invokes, then destroys
        // and scene loads.
        internal static void Step()
        {
            Engine e = Now;
            e.Frames++;
            e.DeltaTime = Frame * e.TimeScale;
            e.Time += e.DeltaTime;
            List<MonoBehaviour> behaviours = e.Objects.SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToList();
            Physics.Step(e.DeltaTime);
            // Start and Update run behaviour by behaviour, so one behaviour's Update can come
            // before another's Start in the same frame; Unity calls Start on all new behaviours
            // before any of their Updates.
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.gameObject.activeInHierarchy && behaviour.enabled)
                {
                    if (!behaviour.Started)
                    {
                        behaviour.Started = true;
                        Send(behaviour, "Start");
                    }
                    Send(behaviour, "Update");
                }
            }
            foreach (Routine routine in e.Routines.Where(r => r.AfterFrame < e.Frames && r.Due <= e.Time + 1e-4f).ToList())
            {
                if (e.Routines.Remove(routine))
                {
                    Resume(routine);
                }
            }
            foreach (Routine timer in e.Timers.Where(r => r.Due <= e.Time + 1e-4f).ToList())
            {
                if (e.Timers.Remove(timer))
                {
                    Send(timer.Owner, timer.Method);
                }
            }
            e.Touches.Clear();
            e.Keys.Clear();
            foreach (GameObject obj in e.ToDestroy.SelectMany(root => e.Objects.Where(o => Under(o, root))).ToList())
            {
                Remove(obj);
            }
            e.ToDestroy.Clear();
            if (e.SceneToLoad != null)
            {
                string scene = e.SceneToLoad;
                e.SceneToLoad = null;
                Load(scene);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Set by the host, which builds each scene in code as its inspector would.
        public static System.Action<string> Builder;

        public static void LoadScene(string sceneName)
        {
            Engine.Now.SceneToLoad = sceneName;
        }
    }
}
