// Stand-in for Unity's serializer: serialized fields created empty on new components, and the deep copy Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static object CreateInstance(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields)) yield return f;
        }

        // Fields Unity would serialize on a script: public or [SerializeField], not static, const, readonly or [NonSerialized].
        static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition;

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>A new script gets its null serialized strings, lists, arrays and [Serializable] classes created empty, as the inspector does.</summary>
        internal static void InitSerializedFields(object target, int depth = 0)
        {
            if (depth > 7 || target.GetType().Assembly == engine) return;
            foreach (FieldInfo f in AllFields(target.GetType()))
            {
                if (!IsSerialized(f) || f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray && t.GetArrayRank() == 1) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (IsList(t)) value = Activator.CreateInstance(t);
                else if (IsSerializableClass(t) && t != target.GetType()) { value = CreateInstance(t); InitSerializedFields(value, depth + 1); }
                if (value != null) f.SetValue(target, value);
            }
        }

        /// <summary>Copies the fields of one object to another: every field of the engine's own components, the serialized ones of scripts.</summary>
        internal static void CopyFields(object from, object to, Dictionary<object, object> map, bool all, int depth = 0)
        {
            bool engineType = from.GetType().Assembly == engine;
            foreach (FieldInfo f in AllFields(from.GetType()))
            {
                if (f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) && f.Name != "enabledValue") continue;
                if (f.DeclaringType == typeof(Transform)) continue;
                if (!(all || engineType) && !IsSerialized(f) && f.Name != "enabledValue") continue;   // a script's enabled state is kept too
                if (f.IsInitOnly && !engineType) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object uo) return uo == null ? null : map.TryGetValue(uo, out object m) ? m : uo;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || v is Delegate || depth > 7) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            // Dictionaries are copied entry by entry here, whereas Unity does not serialize them,
            // so in Unity an instantiated script's dictionary field is not carried over from the
            // original.
            if (v is IDictionary dict && t.IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map, depth + 1);
                return copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == engine)
            {
                object copy = CreateInstance(t);
                CopyFields(v, copy, map, t.Assembly == engine, depth + 1);
                return copy;
            }
            // An instance of a class without [Serializable] is handed back unchanged, so the clone
            // shares it with the original, whereas Unity does not serialize such a field and does
            // not copy it.
            return v;
        }

        /// <summary>Clones a GameObject with its children and components, references inside the hierarchy pointing at the copies.</summary>
        internal static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneStructure(source, null, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, false);
            return clone;
        }

        static GameObject CloneStructure(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            bool assets = Engine.CreatingAssets;
            Engine.CreatingAssets = false;
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            Engine.CreatingAssets = assets;
            go.activeSelfValue = source.activeSelfValue;
            map[source] = go;
            Transform st = source.transform;
            if (st.GetType() != typeof(Transform)) go.AddComponent(st.GetType());
            Transform t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (parent != null) t.SetParentRaw(parent);
            map[st] = t;
            pairs.Add(new KeyValuePair<Component, Component>(st, t));
            foreach (Component c in source.components.Skip(1))
            {
                if (c.destroyed) continue;
                var n = (Component)CreateInstance(c.GetType());
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in st.children) CloneStructure(child.gameObject, t, map, pairs);
            return go;
        }
    }
}
