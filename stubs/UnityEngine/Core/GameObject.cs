// Stand-in for Unity's GameObject (UnityEngine): components, activation and lifecycle, headless.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Every object of the scene, in creation order (destroyed ones are swept at the end of each frame).
        internal static readonly List<GameObject> s_Scene = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true, m_KeepOnLoad;
        // A prefab asset or a clone being built: out of the scene, it runs nothing.
        internal bool m_Asset;
        /// <summary>
        /// Any int can be stored as the layer here, while Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer;
        public bool isStatic;
        /// <summary>
        /// As with Component.tag, an undefined tag is taken as it stands here; Unity throws on it.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_Asset = asset;
            m_Transform = (Transform)Attach(typeof(Transform));
            if (!asset)
            {
                s_Scene.Add(this);
            }
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy { get { return !m_Asset && ActiveChain; } }

        // Active as far as its own hierarchy goes, scene or prefab.
        internal bool ActiveChain
        {
            get
            {
                for (Transform t = m_Transform; t is not null; t = t.m_Parent)
                {
                    if (!t.gameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            return PrimitiveFactory.Create(type);
        }

        // A name with '/' is a path down the hierarchy; a leading '/' starts it at a root object.
        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/', 2);
            foreach (GameObject go in s_Scene)
            {
                if (Alive(go) && go.name == path[0] && (!name.StartsWith("/") || go.m_Transform.m_Parent is null))
                {
                    Transform t = path.Length == 1 ? go.m_Transform : go.m_Transform.Find(path[1]);
                    if (t is not null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy)
            {
                Refresh();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // A component added to an active object gets Awake then OnEnable at once.
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    ReplaceTransform();
                }
                return m_Transform;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in rc.m_Types)
                {
                    if (!required.IsAbstract && GetComponent(required) is null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component c = Attach(componentType);
            if (c is MonoBehaviour mb && !m_Asset)
            {
                MonoBehaviour.s_All.Add(mb);
                mb.Refresh();
            }
            return c;
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        // The RectTransform takes the Transform's place: same parent, index, children and local values.
        void ReplaceTransform()
        {
            Transform old = m_Transform;
            var rt = new RectTransform();
            rt.m_GameObject = this;
            m_Components[0] = rt;
            m_Transform = rt;
            rt.TakeOver(old);
            old.m_Destroyed = true;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            return Cast<T>(m_Components.FindAll(c => c is T));
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return (T)(object)(includeInactive || ActiveChain ? FindInChildren(typeof(T), includeInactive, null) : null);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var all = new List<Component>();
            if (includeInactive || ActiveChain)
            {
                FindInChildren(typeof(T), includeInactive, all);
            }
            return Cast<T>(all);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = m_Transform; t is not null; t = t.m_Parent)
            {
                Component c = t.gameObject.GetComponent(typeof(T));
                if (c is not null && (includeInactive || t.gameObject.ActiveChain))
                {
                    return (T)(object)c;
                }
            }
            return default;
        }

        // Depth first; the first match is returned when all is null, else every match is added to it.
        Component FindInChildren(Type type, bool includeInactive, List<Component> all)
        {
            if (!includeInactive && !m_ActiveSelf)
            {
                return null;
            }
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    if (all == null)
                    {
                        return c;
                    }
                    all.Add(c);
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                Component found = child.gameObject.FindInChildren(type, includeInactive, all);
                if (found is not null)
                {
                    return found;
                }
            }
            return null;
        }

        static T[] Cast<T>(List<Component> list)
        {
            var result = new T[list.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (T)(object)list[i];
            }
            return result;
        }

        // This object and its descendants, parents before children.
        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++)
            {
                foreach (Transform child in list[i].m_Transform.m_Children)
                {
                    list.Add(child.gameObject);
                }
            }
            return list;
        }

        // Sends Awake, OnEnable or OnDisable where the activity of a behaviour below has changed.
        internal void Refresh()
        {
            foreach (GameObject go in Subtree())
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    (c as MonoBehaviour)?.Refresh();
                }
            }
        }

        // A built clone joins the scene.
        internal void Enter()
        {
            foreach (GameObject go in Subtree())
            {
                go.m_Asset = false;
                s_Scene.Add(go);
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        MonoBehaviour.s_All.Add(mb);
                    }
                }
            }
            Refresh();
        }

        // OnDisable, then OnDestroy for behaviours that were awoken, children included.
        internal void Teardown()
        {
            List<GameObject> all = Subtree();
            var behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        mb.m_Dying = true;
                        behaviours.Add(mb);
                    }
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                mb.Refresh();
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Awoken)
                {
                    mb.Send("OnDestroy");
                }
            }
            m_Transform.Link(null, -1);
            foreach (GameObject go in all)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
        }

        internal void RemoveComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.m_Dying = true;
                mb.Refresh();
                if (mb.m_Awoken)
                {
                    mb.Send("OnDestroy");
                }
            }
            m_Components.Remove(c);
            c.m_Destroyed = true;
        }
    }
}
