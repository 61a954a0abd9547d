// Stand-in for Unity's Object (UnityEngine): Unity's null, Instantiate, Destroy and the Find functions, headless.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_LastId;
        int m_Id = ++s_LastId;
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public int GetInstanceID() { return m_Id; }

        internal static bool Alive(Object o) { return o is not null && !o.m_Destroyed; }

        public static implicit operator bool(Object exists) { return Alive(exists); }

        public static bool operator ==(Object x, Object y)
        {
            bool a = Alive(x), b = Alive(y);
            return a && b ? ReferenceEquals(x, y) : a == b;
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }

        public override int GetHashCode() { return m_Id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, default, default);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, default, default);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }

        static Object Clone(Object original, Transform parent, bool pose, Vector3 position, Quaternion rotation)
        {
            if (!Alive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                // A shallow copy, so reference-type fields such as lists and arrays stay shared
                // with the original, while Unity's Instantiate gives the clone its own copies of
                // the serialized fields.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_Id = ++s_LastId;
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = Cloner.CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    Cloner.CopyComponent(c, (Component)pair.Value, map);
                }
            }
            root.name = source.name + "(Clone)";
            root.transform.Link(parent, -1);
            if (pose)
            {
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            root.Enter();
            return map[original];
        }

        // Destruction happens at the end of the frame (EngineLoop), as in Unity.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (Alive(obj))
            {
                EngineLoop.QueueDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            // allowDestroyingAssets is ignored, so any object is destroyed, asset or not, while
            // Unity refuses to destroy an asset unless the flag is true and logs an error instead.
            DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Alive(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.Teardown();
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the Transform component of '" + obj.name + "' is not permitted: destroy the GameObject.");
            }
            else if (obj is Component c)
            {
                c.gameObject.RemoveComponent(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is not null)
            {
                go.m_KeepOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
        {
            List<T> found = Find<T>(includeInactive, true);
            return found.Count > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            return Find<T>(includeInactive, false).ToArray();
        }

        public static T FindFirstObjectByType<T>() where T : Object { return FindObjectOfType<T>(); }

        public static T FindAnyObjectByType<T>() where T : Object { return FindObjectOfType<T>(); }

        // Scene objects only, in creation order; prefab assets are not in the scene.
        static List<T> Find<T>(bool includeInactive, bool firstOnly) where T : Object
        {
            var found = new List<T>();
            List<GameObject> scene = GameObject.s_Scene;
            for (int i = 0; i < scene.Count; i++)
            {
                GameObject go = scene[i];
                if (!Alive(go) || !(includeInactive || go.activeInHierarchy))
                {
                    continue;
                }
                if (go is T g)
                {
                    found.Add(g);
                }
                foreach (Component c in go.m_Components)
                {
                    if (c is T x)
                    {
                        found.Add(x);
                    }
                }
                if (firstOnly && found.Count > 0)
                {
                    break;
                }
            }
            return found;
        }
    }
}
