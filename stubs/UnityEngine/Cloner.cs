// Stand-in for the Unity engine (see README): Instantiate clones a game object tree with its components' serialized fields;
// references into the cloned tree point at the clone, others are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return CloneAsset(original);
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            bool was = Engine.building;
            Engine.building = true;
            GameObject clone;
            try
            {
                clone = CloneTree(src, map, pairs);
                foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            }
            finally { Engine.building = was; }
            clone.name = src.name + "(Clone)";
            // The clone's root is always made active, even when the source is inactive. Unity
            // keeps the source's own active state, but here prefab templates are held inactive.
            clone.m_Active = true;
            var t = clone.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.children.Add(t);
            }
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent == null || worldSpace) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            var states = Engine.ActiveStates(clone).Select(kv => new KeyValuePair<GameObject, bool>(kv.Key, false)).ToList();
            if (!Engine.building) Engine.ApplyActivation(states);
            return map[original];
        }

        static Object CloneAsset(Object original)
        {
            var copy = (Object)Activator.CreateInstance(original.GetType());
            var map = new Dictionary<Object, Object>();
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes)
            { layer = src.layer, tag = src.tag, m_Active = src.m_Active };
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(src.transform, go.transform));
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(go);
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.m_Parent = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (fi.IsNotSerialized || fi.IsInitOnly || fi.IsLiteral) continue;
                    // The engine's own components keep all their state; scripts and serializable classes keep what Unity serializes.
                    if (t.Assembly != engine && !fi.IsPublic && fi.GetCustomAttribute<SerializeField>() == null) continue;
                    if (t.Assembly != engine && !Serializable(fi.FieldType)) continue;
                    list.Add(fi);
                }
            return fieldCache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            return t.IsSerializable || t.Assembly == engine && t.IsValueType;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var fi in Fields(from.GetType()))
                fi.SetValue(to, Convert(fi.GetValue(from), map, depth));
        }

        static object Convert(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                // A null field stays null in the clone. Unity's serializer keeps no null for
                // serializable classes, arrays or lists and gives an empty instance in its place.
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    {
                        var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) copy.SetValue(Convert(a.GetValue(i), map, depth), i);
                        return copy;
                    }
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    {
                        var copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (var item in list) copy.Add(Convert(item, map, depth));
                        return copy;
                    }
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || depth > 10 || type.Assembly == engine && !(v is AnimationCurve)) return v;
            if (!type.IsSerializable) return v;
            // The copy takes the value's runtime type, so a field declared as a serializable base
            // class that holds a derived instance stays derived. Unity's serializer, without
            // SerializeReference, stores such a value as the declared type.
            var clone = type.IsValueType ? v : Activator.CreateInstance(type, true);
            CopyFields(v, clone, map, depth + 1);
            return clone;
        }
    }
}
