// The start: does the engine's part. Scenes.cs builds scenes 0 and 1 in code; this file loads scene 0, steps frames
// of 1/60 s and reads the device's input from standard input, one command a line (see README.md).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game with no player attached. Main sets up the game and then passes each line of
/// standard input to Run. Run echoes the line and hands it to Command. Command acts on the line and
/// then steps one frame for most commands.
/// </summary>
public static class Program {
    /// <summary>
    /// This is the length of one engine step. Start, Wait and Command all advance time only in
    /// steps of this size, so game time always moves in whole frames.
    /// </summary>
    public const float Frame = 1f / 60f;

    /// <summary>
    /// The first argument, if given, replaces the save location before Start runs, so everything
    /// loaded at startup already sees it. Input is read until it ends or the game asks to quit, and
    /// 0 is returned in both cases.
    /// </summary>
    public static int Main(string[] args) {
        if (args.Length > 0) Application.persistentDataPath = args[0];
        Start();
        string line;
        while (!Application.QuitRequested && (line = Console.ReadLine()) != null) Run(line, Console.Out);
        return 0;
    }

    /// <summary>
    /// The builders must be registered before LoadScene(0), because the load looks them up by
    /// index. The single step after the load lets the loading scene run one frame before the first
    /// command arrives.
    /// </summary>
    public static void Start() {
        Scenes.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Engine.Step(Frame);
    }

    /// <summary>
    /// Rounds to the nearest whole frame by stopping half a frame early. For 0.5 s the limit is
    /// 0.4917, so t runs from 0 to 0.4833 and 30 frames are stepped. For 0.02 s only one frame is
    /// stepped. A zero or negative time steps none.
    /// </summary>
    public static void Wait(float seconds) {
        for (float t = 0; t < seconds - Frame / 2; t += Frame) Engine.Step(Frame);
    }

    public static void Run(string line, TextWriter output) {
        // Splits into at most three parts: the command, the target and the rest, which keeps its
        // inner spaces. For "tap Name.Method 2", target becomes {"Name", "Method"} and rest
        // becomes "2".
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without being echoed.
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        output.WriteLine("> " + line.Trim());
        string[] target = words.Length > 1 ? words[1].Split('.') : null;
        string rest = words.Length > 2 ? words[2] : null;
        // An exception thrown by any command is printed as "error: ..." and reading goes on. No
        // frame is stepped in that case, because the throw skips the Engine.Step at the end of
        // Command.
        try { Command(words, target, rest, output); } catch (Exception e) { output.WriteLine("error: " + e.Message); }
    }

    static void Command(string[] words, string[] target, string rest, TextWriter output) {
        // Commands that break out of the switch get one more frame afterwards. wait, show and
        // unknown commands return without it. A tap whose target has no dot fails on target[1],
        // and Run reports it.
        switch (words[0]) {
            case "tap": Tap(target[0], target[1], rest); break;
            case "type":
                // Picks the first active object whose type or name matches and that has a public
                // field with the given name. That field is treated as an InputField and its text
                // is set; a missing rest sets empty text.
                Component owner = Find(target[0], c => c.GetType().GetField(target[1]) != null);
                ((InputField)owner.GetType().GetField(target[1]).GetValue(owner)).text = rest ?? "";
                break;
            case "hold":
                // The key name is parsed ignoring case. The key stays down for the given seconds
                // while frames are stepped, then it is released before the final step. For
                // example, "hold space 0.5" holds the key for 30 frames.
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
                Input.SetKey(key, true);
                Wait(float.Parse(rest));
                Input.SetKey(key, false);
                break;
            case "touch":
                // Joins the second word and the rest back together and splits them again. For
                // "touch 100 200 1", words[2] is "200 1", so xyt becomes {100, 200, 1}: a touch at
                // (100, 200) held for 1 s.
                string[] xyt = (words[1] + " " + rest).Split(' ');
                Input.SetTouches(new Vector2(float.Parse(xyt[0]), float.Parse(xyt[1])));
                Wait(float.Parse(xyt[2]));
                Input.SetTouches();
                break;
            // These two commands only change the reachability the game reads. Nothing else
            // changes.
            case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
            case "online": Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork; break;
            case "wait": Wait(float.Parse(words[1])); return;
            case "show": Show(output); return;
            default: output.WriteLine("unknown command: " + words[0]); return;
        }
        Engine.Step(Frame);
    }

    // The component whose type or object name is the target, among the active ones.
    static Component Find(string target, Func<Component, bool> has) {
        // Only MonoBehaviours are searched, matching by type name or object name. The first match
        // that passes the has test wins. A failed search throws, and Run reports the error.
        Component found = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
            .Where(c => (c.GetType().Name == target || c.name == target) && has(c)).FirstOrDefault();
        if (found == null) throw new ArgumentException("no active " + target);
        return found;
    }

    static void Tap(string target, string method, string arg) {
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        // Searches instance methods, public or not. If a type has more than one method with this
        // name, GetMethod throws, and Run reports it.
        Component c = Find(target, x => x.GetType().GetMethod(method, all) != null);
        MethodInfo m = c.GetType().GetMethod(method, all);
        // A boost toggle's first Toggle field is flipped before the call, so the method sees the
        // new isOn value.
        if (c is BoostToggleBtn) {
            Toggle t = (Toggle)c.GetType().GetFields(all).First(f => f.FieldType == typeof(Toggle)).GetValue(c);
            t.isOn = !t.isOn;
        }
        ParameterInfo[] ps = m.GetParameters();
        // Every parameter receives the same converted arg. With no arg, value types get their
        // default and other types get null.
        object[] args = ps.Select(p => Convert(arg, p.ParameterType)).ToArray();
        // Exceptions thrown inside the invoked method are unwrapped and handed to Engine.Report,
        // not to Run's "error:" line.
        try { m.Invoke(c, args); } catch (TargetInvocationException e) { Engine.Report(e.InnerException); }
    }

    static object Convert(string text, Type type) {
        if (text == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
        // Enums are parsed ignoring case. Everything else goes through the invariant culture, so
        // "2.5" becomes 2.5 for a float parameter in any locale.
        if (type.IsEnum) return Enum.Parse(type, text, true);
        return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }

    public static void Show(TextWriter output) {
        // Prints "none" when the manager is missing or has no current item. After the screen,
        // popup and state lines, every active Text with text is listed as parent/name. Newlines
        // are shown as " | ", and input fields with text are shown in brackets.
        output.WriteLine("screen: " + (MenuSystem.Instance ? MenuSystem.Instance.CurrentScreen?.name ?? "none" : "none"));
        output.WriteLine("popup: " + (PopupMgr.Instance && PopupMgr.Instance.CurrentPopup ? PopupMgr.Instance.CurrentPopup.name : "none"));
        output.WriteLine("state: " + GameManager.currGameState);
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (!string.IsNullOrEmpty(t.text))
                output.WriteLine("  " + (t.transform.parent ? t.transform.parent.name + "/" : "") + t.name + ": " + t.text.Replace("\n", " | "));
        foreach (InputField f in UnityEngine.Object.FindObjectsOfType<InputField>())
            if (!string.IsNullOrEmpty(f.text)) output.WriteLine("  " + f.name + ": [" + f.text + "]");
    }
}
