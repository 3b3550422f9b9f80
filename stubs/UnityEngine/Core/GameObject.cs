// Stand-in for UnityEngine: GameObject, Component and Behaviour (components, active state, tags, messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> coreComponents = new List<Component>();
        internal bool coreActive = true;
        internal bool coreAsset;
        internal bool coreDontDestroy;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        // asset: a prefab, outside the scene (no life-cycle, not found by Find).
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            coreAsset = asset;
            transform = new Transform();
            transform.coreGameObject = this;
            coreComponents.Add(transform);
            Engine.Created(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        /// <summary>
        /// Any int is kept as the layer here, whereas Unity accepts only layers 0 to 31 and reports
        /// an error for other values.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// The setter stores any string, whereas Unity throws a UnityException when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => coreActive;

        public bool activeInHierarchy => !coreAsset && !coreDestroyed && ActiveChain;

        internal bool ActiveChain => coreActive && (transform.parent is null || transform.parent.gameObject.ActiveChain);

        public void SetActive(bool value)
        {
            if (coreActive != value)
            {
                coreActive = value;
                Engine.Sync(this);
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (Type required in Engine.RequiredComponents(componentType))
            {
                if (GetComponent(required) is null)
                {
                    AddComponent(required);
                }
            }
            Component c = (Component)Engine.NewInstance(componentType);
            Attach(c);
            Engine.Added(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.coreGameObject = this;
            coreComponents.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in coreComponents)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return coreComponents.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return coreComponents.OfType<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return coreComponents.Where(type.IsInstanceOfType).ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !ActiveChain)
            {
                return;
            }
            found.AddRange(coreComponents.OfType<T>());
            foreach (Transform child in transform.coreChildren)
            {
                child.gameObject.CollectInChildren(found, includeInactive);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null && t.gameObject.ActiveChain)
                {
                    return found;
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in coreComponents.ToArray())
                {
                    received |= c is MonoBehaviour && !c.coreDestroyed && Engine.Send(c, methodName, value, true);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            SendMessage(methodName, value, options);
            foreach (Transform child in transform.coreChildren.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    child.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // An active object by name, or by path "a/b/c" from a root.
        public static GameObject Find(string name)
        {
            int slash = name.IndexOf('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (slash < 0 && go.name == name)
                {
                    return go;
                }
                if (slash >= 0 && go.transform.parent is null && go.name == name.Substring(0, slash))
                {
                    Transform t = go.transform.Find(name.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined just matches no object and gives an empty array in this
            // stub, unlike Unity, which throws a UnityException for it.
            return Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject coreGameObject;

        public GameObject gameObject => coreGameObject;

        public Transform transform => coreGameObject?.transform;

        public string tag
        {
            get { return coreGameObject.tag; }
            set { coreGameObject.tag = value; }
        }

        internal override string GetName()
        {
            return coreGameObject is null ? base.GetName() : coreGameObject.name;
        }

        internal override void SetName(string value)
        {
            if (coreGameObject is null)
            {
                base.SetName(value);
            }
            else
            {
                coreGameObject.name = value;
            }
        }

        public bool CompareTag(string tag)
        {
            return coreGameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return coreGameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return coreGameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return coreGameObject.GetComponents<T>();
        }

        public Component[] GetComponents(Type type)
        {
            return coreGameObject.GetComponents(type);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return coreGameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return coreGameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return coreGameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName)
        {
            coreGameObject.SendMessage(methodName);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            coreGameObject.SendMessage(methodName, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            coreGameObject.SendMessage(methodName, value, options);
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            coreGameObject.BroadcastMessage(methodName, value, options);
        }
    }

    public class Behaviour : Component
    {
        internal bool coreEnabled = true;

        public bool enabled
        {
            get { return coreEnabled; }
            set
            {
                if (coreEnabled != value)
                {
                    coreEnabled = value;
                    Engine.SyncComponent(this);
                }
            }
        }

        public bool isActiveAndEnabled => coreEnabled && coreGameObject != null && coreGameObject.activeInHierarchy;
    }
}
