// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour), its frame loop (Frame, which the host steps), Resources and scene loading.
// Unity cannot run here: this keeps the hierarchy, components and messages the game's code uses, no more.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be copied here, and anything else fails on the null reference;
            // Unity's Instantiate also copies a component along with its object.
            GameObject go = original as GameObject;
            GameObject copy = go.Clone(null);
            copy.name = go.name + "(Clone)";
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static void Destroy(Object obj)
        {
            // Destruction happens at once here, whereas Unity's Destroy waits until the end of the
            // current frame.
            DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null || go.Destroyed) return;
            // No OnDestroy message is sent here, unlike Unity; at most OnDisable reaches the
            // behaviours, through SetActive.
            go.SetActive(false);
            go.Destroyed = true;
            go.transform.parent = null;
            GameObject.Roots.Remove(go);
        }
    }

    public class GameObject : Object
    {
        /// <summary>The objects of the loaded scenes that have no parent.</summary>
        internal static List<GameObject> Roots = new List<GameObject>();

        internal List<Component> Components = new List<Component>();
        internal bool Destroyed;
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            activeSelf = true;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            Components.Add(transform);
            Roots.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Frame.SendActive(this, !was);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            Components.Add(c);
            // Awake is sent even when the object is inactive, whereas Unity waits until the object
            // first becomes active.
            Frame.Send(c, "Awake");
            if (activeInHierarchy) Frame.Send(c, "OnEnable");
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in Components)
            {
                if (c is T) return (T)(object)c;
            }
            return default(T);
        }

        public static GameObject Find(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (GameObject root in Roots.ToArray())
            {
                // Only active root objects match the first name here; Unity's Find matches an
                // active object at any depth.
                if (root.name != parts[0] || !root.activeSelf) continue;
                Transform found = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (found != null) return found.gameObject;
            }
            return null;
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.activeSelf = activeSelf;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in Components)
            {
                if (c is Transform) continue;
                Component cc = c.Copy();
                cc.gameObject = copy;
                copy.Components.Add(cc);
            }
            foreach (Transform child in transform.Children) child.gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>The component's copy for Instantiate: its fields copied shallowly.</summary>
        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal bool Started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject.activeInHierarchy) Frame.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        Transform _parent;
        internal List<Transform> Children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// Parents' rotations are ignored here, and position only adds parents' positions, whereas
        /// Unity also applies parents' rotation and scale.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>Setting the parent keeps the world position, as in Unity.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 world = position;
                if (_parent != null) _parent.Children.Remove(this);
                else GameObject.Roots.Remove(gameObject);
                _parent = value;
                if (_parent != null) _parent.Children.Add(this);
                else if (!gameObject.Destroyed) GameObject.Roots.Add(gameObject);
                position = world;
            }
        }

        public int childCount { get { return Children.Count; } }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.Children.Find(t => t.name == part);
                if (current == null) return null;
            }
            return current;
        }
    }

    public class RectTransform : Transform
    {
    }

    /// <summary>
    /// The frame loop the host steps: Start before the first Update, then FixedUpdate, Update,
    /// LateUpdate, OnGUI and OnDrawGizmos on active, enabled behaviours, called by name as Unity does.
    /// </summary>
    public static class Frame
    {
        static readonly string[] Messages = { "FixedUpdate", "Update", "LateUpdate", "OnGUI", "OnDrawGizmos" };

        public static void Step()
        {
            // Each message goes out once per step; Unity may call FixedUpdate zero or several
            // times in a frame, and OnGUI more than once.
            foreach (string message in Messages)
            {
                foreach (GameObject root in GameObject.Roots.ToArray()) Run(root, message);
            }
        }

        static void Run(GameObject go, string message)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || !b.enabled || !go.activeInHierarchy) continue;
                if (!b.Started)
                {
                    b.Started = true;
                    Send(b, "Start");
                }
                Send(b, message);
            }
            foreach (Transform child in go.transform.Children.ToArray()) Run(child.gameObject, message);
        }

        internal static void SendActive(GameObject go, bool active)
        {
            foreach (Component c in go.Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.enabled) Send(b, active ? "OnEnable" : "OnDisable");
            }
            foreach (Transform child in go.transform.Children.ToArray())
            {
                if (child.gameObject.activeSelf) SendActive(child.gameObject, active);
            }
        }

        static Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        internal static void Send(Component c, string message)
        {
            string key = c.GetType().FullName + "." + message;
            MethodInfo m;
            if (!_methods.TryGetValue(key, out m))
            {
                m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                _methods[key] = m;
            }
            if (m != null) ((Action)Delegate.CreateDelegate(typeof(Action), c, m))();
        }
    }

    public static class Resources
    {
        /// <summary>Builders of the placeholder prefabs, by resource path.</summary>
        internal static Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
        static Dictionary<string, GameObject> _loaded = new Dictionary<string, GameObject>();

        public static Object Load(string path)
        {
            GameObject prefab;
            if (_loaded.TryGetValue(path, out prefab)) return prefab;
            Func<GameObject> build;
            if (!Prefabs.TryGetValue(path, out build)) return null;
            prefab = build();
            GameObject.Roots.Remove(prefab);
            _loaded[path] = prefab;
            return prefab;
        }

        /// <summary>
        /// Does nothing here, whereas Unity unloads the assets that nothing references.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>Builders of the placeholder scenes, by scene name.</summary>
        internal static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in GameObject.Roots.ToArray()) Object.Destroy(root);
            }
            // The scene is built at once here, whereas Unity completes a LoadScene in the next
            // frame; an unknown name throws here.
            Scenes[sceneName]();
        }
    }
}
