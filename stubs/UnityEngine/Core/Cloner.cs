// Stand-in for Unity's serialization-based cloning (UnityEngine): copies a hierarchy for Instantiate, headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // New objects and components, out of the scene, with no message sent yet.
        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, true);
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            go.isStatic = source.isStatic;
            map[source] = go;
            foreach (Component c in source.m_Components)
            {
                map[c] = c is Transform ? go.AddComponent(c.GetType()) : go.Attach(c.GetType());
            }
            go.transform.CopyFrom(source.transform);
            foreach (Transform child in source.transform.m_Children)
            {
                CloneTree(child.gameObject, map).transform.Link(go.transform, -1);
            }
            return go;
        }

        internal static void CopyComponent(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b)
            {
                ((Behaviour)to).m_Enabled = b.m_Enabled;
            }
            CopyFields(from, to, map, 0);
        }

        // Unity's rule: public or [SerializeField] fields, on the class and its bases. The stand-in's own
        // components keep their state in any field, so every field declared in this assembly is copied.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    {
                        continue;
                    }
                    if (TryCopy(f.GetValue(from), f.FieldType, map, depth, out object value))
                    {
                        f.SetValue(to, value);
                    }
                }
            }
        }

        // False for what Unity does not serialize: the clone keeps the value its own initializer gave.
        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            if (value is Delegate)
            {
                return false;
            }
            // A null is copied as null; Unity's serializer has no null for custom [Serializable]
            // classes and gives the clone a new default instance.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object o)
            {
                copy = map.TryGetValue(o, out Object mapped) ? mapped : o;
                return true;
            }
            if (depth > 10)
            {
                return false;
            }
            bool isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (value is IList list && (type.IsArray || isList))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                IList result = type.IsArray ? Array.CreateInstance(element, list.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < list.Count; i++)
                {
                    // Nested lists and arrays are copied here too, though Unity's serializer skips
                    // them and leaves the clone its own value.
                    if (!TryCopy(list[i], element, map, depth + 1, out object item))
                    {
                        return false;
                    }
                    if (type.IsArray)
                    {
                        result[i] = item;
                    }
                    else
                    {
                        result.Add(item);
                    }
                }
                copy = result;
                return true;
            }
            // [Serializable] classes, and the stand-in's own classes (RectOffset, UnityEvent...), are copied deep.
            Type rt = value.GetType();
            if (!(rt.IsDefined(typeof(SerializableAttribute), false) || rt.Assembly == typeof(Object).Assembly) || rt.Namespace?.StartsWith("System") == true)
            {
                return false;
            }
            // The copy takes the value's runtime type; Unity's serializer builds the field's
            // declared type, so a derived instance in a base-typed field loses its subclass there.
            copy = rt.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(rt, true)
                : RuntimeHelpers.GetUninitializedObject(rt);
            CopyFields(value, copy, map, depth + 1);
            return true;
        }
    }
}
