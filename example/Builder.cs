// The start's scene-building helpers: objects, prefabs kept outside the scene, blank assets, and Fill, which gives each
// null UI or GameObject field a child object holding that component, as a scene would.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Builder {
    // A new scene object (a child of parent when given) holding the component T.
    public static T Add<T>(string name, Component parent = null) where T : Component {
        return Obj(name, parent).AddComponent<T>();
    }

    public static GameObject Obj(string name, Component parent = null) {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        return g;
    }

    // An object kept outside the scene, for Instantiate.
    public static T Prefab<T>(string name) where T : Component { return Engine.Prefab(name).AddComponent<T>(); }

    public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    // Fills the null public or [SerializeField] fields of the game's own classes: GameObject, Transform and engine
    // components get a child object; the game's non-singleton components get a child that is filled in turn; assets
    // get a blank one. Fields already set, arrays and lists are left as they are.
    public static T Fill<T>(T c, int depth = 0) where T : Component {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(flags)) {
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                object v = f.GetValue(c);
                if (v is UnityEngine.Object o && o) continue;
                Type ft = f.FieldType;
                if (ft == typeof(GameObject)) f.SetValue(c, Obj(f.Name, c));
                else if (typeof(Transform).IsAssignableFrom(ft)) f.SetValue(c, Obj(f.Name, c).transform);
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract) {
                    bool game = ft.Assembly != typeof(GameObject).Assembly;
                    if (game && (depth > 3 || ft.GetField("Instance", BindingFlags.Static | BindingFlags.Public) != null)) continue;
                    Component child = Obj(f.Name, c).AddComponent(ft);
                    if (game) Fill(child, depth + 1);
                    f.SetValue(c, child);
                } else if (typeof(UnityEngine.Object).IsAssignableFrom(ft) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null) {
                    var asset = (UnityEngine.Object)Activator.CreateInstance(ft);
                    asset.name = f.Name;
                    f.SetValue(c, asset);
                }
            }
        return c;
    }
}
