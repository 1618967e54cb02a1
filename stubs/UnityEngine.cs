// Stand-in for the Unity engine: the scene graph, Unity's script lifecycle and a frame loop run by
// the console host, with no renderer. Only the members the game's scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        // A component's name is its GameObject's name.
        public string name
        {
            get { return this is Component ? ((Component)this).gameObject.name : objectName; }
            set { objectName = value; }
        }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>();
            GameObject clone = original.CloneTree(map);
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
            }
            clone.transform.SetParent(parent);
            clone.SetActive(original.activeSelf);
            return clone;
        }

        // Copies the serialized (public, non-delegate) fields, pointing references into the
        // original's tree at the clone's parts.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            // Only public fields are copied here, whereas Unity's Instantiate also copies private
            // fields marked SerializeField.
            foreach (FieldInfo field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) || field.DeclaringType == typeof(Object) || field.DeclaringType == typeof(Component))
                {
                    continue;
                }
                object value = field.GetValue(from);
                object mapped;
                if (value != null && map.TryGetValue(value, out mapped))
                {
                    value = mapped;
                }
                field.SetValue(to, value);
            }
        }

        /// <summary>
        /// Takes effect at once and calls no OnDestroy, unlike Unity, which destroys the object
        /// later in the frame and calls OnDestroy.
        /// </summary>
        public static void Destroy(GameObject go)
        {
            go.SetActive(false);
            go.transform.SetParent(null);
            foreach (var child in go.Descendants().ToList())
            {
                GameObject.all.Remove(child);
                child.destroyed = true;
                child.components.ForEach(c => c.destroyed = true);
            }
        }

        // Searches inactive objects too, so a scene singleton is found before it is activated.
        public static T FindObjectOfType<T>() where T : class
        {
            return GameObject.all.SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            all.Add(this);
        }

        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }
            bool parentActive = transform.parent == null || transform.parent.gameObject.activeInHierarchy;
            if (!value && parentActive)
            {
                Broadcast("OnDisable");
            }
            activeSelf = value;
            if (value && parentActive)
            {
                Broadcast("Awake", "OnEnable");
            }
        }

        // Runs the lifecycle methods on the behaviours of this object and its active children.
        internal void Broadcast(params string[] methods)
        {
            foreach (var go in Descendants(true).ToList())
            {
                foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                {
                    b.Run(methods);
                }
            }
        }

        // This object and those below it; with activeOnly, the inactive ones and all below them are
        // left out.
        internal IEnumerable<GameObject> Descendants(bool activeOnly = false)
        {
            if (activeOnly && !activeSelf)
            {
                yield break;
            }
            yield return this;
            foreach (var child in transform.children.ToList())
            {
                foreach (var go in child.gameObject.Descendants(activeOnly))
                {
                    yield return go;
                }
            }
        }

        internal GameObject CloneTree(Dictionary<object, object> map)
        {
            // The clone keeps the original's name, whereas Unity appends "(Clone)".
            var clone = new GameObject(name);
            clone.activeSelf = false;
            map[this] = clone;
            map[transform] = clone.transform;
            // Only localPosition is copied, so localScale and rotation keep their defaults,
            // whereas Unity copies the whole transform.
            clone.transform.localPosition = transform.localPosition;
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in transform.children)
            {
                GameObject childClone = child.gameObject.CloneTree(map);
                childClone.transform.SetParent(clone.transform);
                childClone.activeSelf = child.gameObject.activeSelf;
            }
            return clone;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            c.gameObject = this;
            components.Add(c);
            var b = c as MonoBehaviour;
            if (b != null && activeInHierarchy)
            {
                b.Run("Awake", "OnEnable");
            }
            return c;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : class
        {
            return components.OfType<T>().ToArray();
        }

        // Stands for SceneManager.GetActiveScene().GetRootGameObjects().
        public static GameObject[] GetRootGameObjects()
        {
            return all.Where(g => g.transform.parent == null).ToArray();
        }

        // Finds a root object by name, or an object by a path of names from a root ("A/B/C").
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            // A name without '/' matches root objects only, and inactive objects are found too,
            // while Unity's Find searches the whole hierarchy and returns only active objects.
            Transform found = all.Where(r => r.name == names[0] && r.transform.parent == null).Select(r => r.transform).FirstOrDefault();
            for (int i = 1; i < names.Length && found != null; i++)
            {
                found = found.children.FirstOrDefault(c => c.gameObject.name == names[i]);
            }
            return found == null ? null : found.gameObject;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so setting it calls neither OnEnable nor OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        bool awoken;
        internal bool started;

        // Awake runs once in a behaviour's life; the other methods only while it is enabled.
        internal void Run(params string[] methods)
        {
            foreach (string method in methods)
            {
                if (method == "Awake" ? !awoken : enabled)
                {
                    awoken = true;
                    Call(method);
                }
            }
        }

        internal void Call(string method)
        {
            for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    m.Invoke(this, null);
                    return;
                }
            }
        }

        // One frame of the engine: Start for behaviours not yet started, then Update and LateUpdate
        // on every active, enabled behaviour.
        public static void RunFrame(float deltaTime)
        {
            Time.time += deltaTime;
            Func<List<MonoBehaviour>> active = () => GameObject.GetRootGameObjects()
                .SelectMany(r => r.Descendants(true)).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
            foreach (var b in active().Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            active().ForEach(b => b.Call("Update"));
            active().ForEach(b => b.Call("LateUpdate"));
        }

        // Sends a message to every behaviour of the scene, as Unity does with OnApplicationQuit.
        public static void BroadcastAll(string method)
        {
            GameObject.all.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList().ForEach(b => b.Call(method));
        }

        public static void DestroyScene()
        {
            GameObject.GetRootGameObjects().ToList().ForEach(Destroy);
        }
    }

    public class Transform : Component, System.Collections.IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            // The world position is the sum of the local positions, ignoring parent scale and
            // rotation, which Unity applies.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        public void SetParent(Transform newParent)
        {
            bool wasActive = gameObject.activeInHierarchy;
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            // localPosition is kept, so the world position shifts with the new parent, whereas
            // Unity's SetParent keeps the world position by default.
            parent = newParent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                gameObject.Broadcast(wasActive ? new[] { "OnDisable" } : new[] { "Awake", "OnEnable" });
            }
        }
    }
}
