// A plain stand-in for the Unity engine: objects, components, transforms and behaviours.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies the object with its children and components; fields that point inside the copied
        /// hierarchy point at the copy. The copy joins the running scene as a root.
        /// </summary>
        public static GameObject Instantiate(GameObject original) {
            var copies = new Dictionary<Object, Object>();
            // Unity adds "(Clone)" to the name of the copy's root; this stub keeps the original
            // name.
            GameObject copy = Copy(original, null, copies);
            foreach (Component c in copies.Values.OfType<Component>()) {
                for (System.Type t = c.GetType(); t != typeof(Object); t = t.BaseType) {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object mapped)) {
                            f.SetValue(c, mapped);
                        }
                    }
                }
            }
            return copy;
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies) {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            if (parent != null) {
                copy.transform.SetParent(parent);
            }
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component c in original.components) {
                var cloned = (Component)c.MemberwiseClone();
                copy.components.Add(cloned);
                copies[c] = cloned;
            }
            foreach (Transform child in original.transform) {
                Copy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        /// <summary>
        /// Takes the object out of its parent and the scene.
        /// </summary>
        public static void Destroy(GameObject obj) {
            // Unity destroys after the current Update loop; this stub removes the object at once.
            obj.transform.parent?.children.Remove(obj.transform);
            obj.transform.parent = null;
            SceneManagement.SceneManager.roots.Remove(obj);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform;
        public List<Component> components = new List<Component>();

        /// <summary>
        /// A new object joins the running scene as a root.
        /// </summary>
        public GameObject(string name) {
            this.name = name;
            transform = new Transform { gameObject = this };
            SceneManagement.SceneManager.roots.Add(this);
        }

        public void SetActive(bool value) {
            // Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
            // behaviours.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            // Unity calls Awake on the new component when the object is active; this stub calls
            // nothing.
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Unity also accepts a path with slashes; this stub matches the whole name only.
        /// </summary>
        public static GameObject Find(string name) {
            return SceneManagement.SceneManager.Active().FirstOrDefault(g => g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag) {
            return SceneManagement.SceneManager.Active().FirstOrDefault(g => g.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// Positions only: the world position is the parent's plus the local one; no rotation or scale.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        public Transform parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 position {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set {
                Vector3 origin = parent == null ? new Vector3(0, 0, 0) : parent.position;
                localPosition = new Vector3(value.x - origin.x, value.y - origin.y, value.z - origin.z);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) {
            return children[index];
        }

        public Transform Find(string name) {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }

        /// <summary>
        /// Keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent) {
            Vector3 world = position;
            parent?.children.Remove(this);
            SceneManagement.SceneManager.roots.Remove(gameObject);
            parent = newParent;
            // A null parent throws here; in Unity it makes the object a root.
            newParent.children.Add(this);
            position = world;
        }

        public IEnumerator GetEnumerator() {
            return children.ToList().GetEnumerator();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public static void print(object message) {
            Debug.Log(message);
        }

        /// <summary>
        /// Runs the routine to its first yield at once; the frame goes on with it.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) {
            SceneManagement.SceneManager.Resume(routine);
        }
    }
}
