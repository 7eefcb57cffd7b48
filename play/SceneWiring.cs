// The host's part of a scene: the references a scene file would hold. Each null serialized reference of a component gets an object
// of its own under the component's object (a manager the scene already holds is shared instead), as the scene's objects would be.
// OnLoad keeps the builder of each scene that play/ builds, run when the game loads its build index.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneWiring
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    static readonly Assembly game = typeof(PlayersManagementSystem).Assembly;
    static readonly List<Component> made = new List<Component>();
    static readonly Dictionary<Type, ScriptableObject> assets = new Dictionary<Type, ScriptableObject>();
    static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

    /// <summary>Builds a scene whenever the game loads its build index, as Unity would load its contents.</summary>
    public static void OnLoad(int buildIndex, Action build)
    {
        // Removing and then adding keeps a single handler however many scenes register.
        SceneManager.sceneLoaded -= Loaded;
        SceneManager.sceneLoaded += Loaded;
        // A later builder for the same index replaces the earlier one.
        builders[buildIndex] = build;
    }

    static void Loaded(Scene scene, LoadSceneMode mode)
    {
        if (builders.TryGetValue(scene.buildIndex, out Action build)) build();
    }

    /// <summary>Creates an inactive object with the components, fills their references, and returns it for the caller to activate.</summary>
    public static GameObject Create(string name, params Type[] components)
    {
        var go = new GameObject(name);
        // The object is made inactive before the components are added, so none of their Awake runs
        // until the caller activates it with references filled.
        go.SetActive(false);
        // Recorded in made so that later fields can share these as managers.
        foreach (Type t in components) made.Add(go.AddComponent(t));
        foreach (Component c in go.GetComponents<Component>()) Fill(c, 3);
        return go;
    }

    public static void Fill(Component c, int depth)
    {
        // Walks up the game's own classes only; engine types such as Transform are left as they
        // are.
        for (Type t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
            {
                // Only the fields Unity would serialize pass: public or [SerializeField], and not
                // readonly, [NonSerialized] or [HideInInspector].
                if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector))) continue;
                // A destroyed object counts as empty through the Unity null check below.
                object value = f.GetValue(c);
                // An empty reference array gets one fresh object per player slot (MAXPLAYERCOUNT),
                // named after the field plus its index, and never shared.
                if (f.FieldType.IsArray && value is Array a && a.Length == 0 && IsReference(f.FieldType.GetElementType()))
                {
                    Array filled = Array.CreateInstance(f.FieldType.GetElementType(), PlayersManagementSystem.MAXPLAYERCOUNT);
                    for (int i = 0; i < filled.Length; i++) filled.SetValue(Make(f.FieldType.GetElementType(), f.Name + i, c, depth, false), i);
                    f.SetValue(c, filled);
                }
                else if (IsReference(f.FieldType) && (value == null || value is UnityEngine.Object o && o == null))
                    f.SetValue(c, Make(f.FieldType, f.Name, c, depth, true));
                else if (typeof(ScriptableObject).IsAssignableFrom(f.FieldType) && value == null)
                    f.SetValue(c, Asset(f.FieldType));
            }
    }

    /// <summary>The scene's data asset of a type: Resources/Data/(type name).asset where the game ships one, else a new one.</summary>
    public static ScriptableObject Asset(Type type) =>
        (ScriptableObject)Resources.Load("Data/" + type.Name, type) ?? (assets.TryGetValue(type, out ScriptableObject so) ? so : assets[type] = ScriptableObject.CreateInstance(type));

    /// <summary>
    /// Abstract component types can't be added, so fields of such types stay null.
    /// </summary>
    static bool IsReference(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract;

    static object Make(Type type, string name, Component owner, int depth, bool shareManagers)
    {
        // A game MonoBehaviour made earlier is reused, so every single field of that type points
        // to one manager.
        if (shareManagers && type.Assembly == game && typeof(MonoBehaviour).IsAssignableFrom(type))
        {
            Component existing = made.FirstOrDefault(m => m != null && type.IsInstanceOfType(m));
            if (existing != null) return existing;
        }
        // Past the depth limit, game types stay null. Engine types are still made, since they need
        // no filling.
        if (depth <= 0 && type.Assembly == game) return null;
        var go = new GameObject(name);
        go.transform.SetParent(owner.transform, false);
        if (type == typeof(GameObject)) return go;
        // For GameObject and Transform the new object itself is returned, because a Transform
        // can't be added.
        if (type == typeof(Transform)) return go.transform;
        Component component = go.AddComponent(type);
        // Only game components are candidates for sharing.
        if (type.Assembly == game) made.Add(component);
        Fill(component, depth - 1);
        return component;
    }
}
