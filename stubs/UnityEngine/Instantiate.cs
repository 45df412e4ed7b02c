// Stand-in for the Unity engine: Object.Instantiate of a GameObject, which copies its whole hierarchy
// and the serialized fields of its components, re-pointing references inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> plainCache = new Dictionary<Type, bool>();

        internal static GameObject Instantiate(GameObject src, Vector3? position, Quaternion? rotation)
        {
            if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CopyTree(src, map);
            clone.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);

            Transform t = clone.transform, st = src.transform;
            t.localPosition = position ?? st.position;
            t.localRotation = rotation ?? st.rotation;
            Engine.Refresh(clone);
            return clone;
        }

        // Builds the copy without any message: objects, their activity, tags, layers, components.
        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            dst.SetActiveSilently(src.activeSelf);
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component nc = dst.AddComponentSilently(c.GetType());
                if (nc != null) map[c] = nc;
            }
            foreach (Transform child in src.transform)
                CopyTree(child.gameObject, map).transform.SetParentSilently(dst.transform);
            return dst;
        }

        // Unity's serialized fields: public or [SerializeField], not static / const / readonly /
        // [NonSerialized], not delegates, of a type Unity serializes.
        static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] found)) return found;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
                        list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field of a serializable class, array or list stays null in the copy here.
            // Unity's serializer instead puts a new instance, or an empty array or list, in its
            // place.
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out Object mapped) ? mapped : uo;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || IsPlain(t)) return v;
            if (depth > 10) return null;   // Unity's serialization depth limit
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object item in list) nl.Add(CopyValue(item, map, depth + 1));
                return nl;
            }
            object copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // A struct made only of numbers (Vector3, Quaternion, Color, ...) is copied as it is.
        static bool IsPlain(Type t)
        {
            if (!t.IsValueType) return false;
            if (t.IsPrimitive || t.IsEnum) return true;
            if (plainCache.TryGetValue(t, out bool plain)) return plain;
            plainCache[t] = false;
            plain = true;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!IsPlain(f.FieldType)) { plain = false; break; }
            return plainCache[t] = plain;
        }
    }
}
