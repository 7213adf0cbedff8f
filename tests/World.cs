// Test helper: a fresh device and back end for each test, then the start's own scenes and input commands.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World {
    public static StringWriter Output = new StringWriter();

    static System.Collections.Generic.List<(FieldInfo, object)> statics;

    // A copy of a mutable list or array, so each test starts from the process's first values.
    static object Copy(object v) {
        return v is Array a ? a.Clone() : v is System.Collections.IList || v is System.Collections.IDictionary
            ? Activator.CreateInstance(v.GetType(), v) : v;
    }

    // Clears the engine, then puts every static of the game and the stand-ins back to its value at the process's start.
    // A folder keeps the device's PlayerPrefs and back end; keep sets what the back end holds before the start.
    public static void New(bool online = true, int seed = 1, string folder = null, Action keep = null) {
        Engine.Reset();
        if (statics == null) {
            statics = new System.Collections.Generic.List<(FieldInfo, object)>();
            foreach (Assembly a in new[] { typeof(GameManager).Assembly, typeof(Engine).Assembly })
                foreach (Type t in a.GetTypes().Where(t => !t.ContainsGenericParameters && t != typeof(Engine))) {
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && (!f.IsInitOnly || t != typeof(LayerMask)))
                            statics.Add((f, Copy(f.GetValue(null))));
                }
        }
        foreach ((FieldInfo f, object v) in statics)
            if (!f.IsInitOnly) f.SetValue(null, Copy(v));
            else if (f.GetValue(null) is System.Collections.ICollection) f.FieldType.GetMethod("Clear", Type.EmptyTypes)?.Invoke(f.GetValue(null), null);
        PlayFab.Backend.Reset();
        typeof(UnityEngine.Random).GetField("rng", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new System.Random(seed));
        Application.persistentDataPath = folder ?? Path.Combine(Path.GetTempPath(), "world-" + Guid.NewGuid().ToString("N"));
        if (!online) Application.internetReachability = NetworkReachability.NotReachable;
        Output = new StringWriter();
        keep?.Invoke();
        Program.Start();
    }

    // A new device that has waited out the loader and logged in as a guest: the home menu of scene 1.
    public static void Boot() {
        New();
        Run("wait 6", "tap AsyncSceneLoader.PlayAsGuest", "wait 3");
    }

    // The next start of the same device: fresh statics and engine on the same folder, whose file holds the back end's accounts.
    public static void Restart(bool online = true, Action keep = null) {
        New(online, folder: Application.persistentDataPath, keep: keep);
    }

    public static string Run(params string[] lines) {
        var output = new StringWriter();
        foreach (string line in lines) Program.Run(line, output);
        Output.Write(output);
        return output.ToString();
    }

    public static string Show() { return Run("show"); }

    public static T Get<T>(string name = null) where T : Component {
        return UnityEngine.Object.FindObjectsOfType<T>().First(c => name == null || c.name == name);
    }

    public static void Clean() { Assert.Empty(Engine.Errors); }
}
