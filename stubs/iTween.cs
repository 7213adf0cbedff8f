// Stand-in for the iTween animation library: each tween is an iTween component added to its target and advanced by
// the frame loop in scaled time. ValueTo sends "onupdate" with the value every frame (an int when both ends are ints)
// and "oncomplete" at the end; hash keys in any case. PunchScale, ShakeScale and ShakePosition move the object and
// put it back as they found it.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
    enum Kind { Value, PunchScale, ShakeScale, ShakePosition }

    Kind kind;
    float time, elapsed;
    object from, to;
    string onUpdate, onComplete;
    Vector3 amount, original;
    bool local;

    public static Hashtable Hash(params object[] args) {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args) {
        Hashtable a = Lower(args);
        iTween t = Add(target, Kind.Value, a);
        t.from = a["from"];
        t.to = a["to"];
        t.onUpdate = a["onupdate"] as string;
        t.onComplete = a["oncomplete"] as string;
    }

    // Ends every tween on the target at once, without its "oncomplete".
    public static void Stop(GameObject target) {
        foreach (iTween running in target.GetComponents<iTween>())
            if (running.enabled) running.Finish();
    }

    public static void PunchScale(GameObject target, Vector3 amount, float time) {
        Add(target, Kind.PunchScale, Hash("amount", amount, "time", time));
    }

    public static void ShakeScale(GameObject target, Vector3 amount, float time) {
        Add(target, Kind.ShakeScale, Hash("amount", amount, "time", time));
    }

    public static void ShakePosition(GameObject target, Hashtable args) {
        Hashtable a = Lower(args);
        if (!a.ContainsKey("amount")) a["amount"] = new Vector3(Num(a["x"]), Num(a["y"]), Num(a["z"]));
        Add(target, Kind.ShakePosition, a);
    }

    static Hashtable Lower(Hashtable args) {
        var table = new Hashtable();
        foreach (DictionaryEntry e in args) table[e.Key.ToString().ToLowerInvariant()] = e.Value;
        return table;
    }

    static float Num(object value) { return value == null ? 0f : Convert.ToSingle(value); }

    static iTween Add(GameObject target, Kind kind, Hashtable a) {
        // A new punch or shake of the same kind takes over from a running one, after that one has put the object back.
        if (kind != Kind.Value)
            foreach (iTween running in target.GetComponents<iTween>())
                if (running.kind == kind && running.enabled) running.Finish();
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.time = Num(a["time"]);
        if (a["amount"] is Vector3 v) t.amount = v;
        t.local = a["local"] is bool l && l;
        t.original = kind == Kind.ShakePosition ? (t.local ? target.transform.localPosition : target.transform.position) : target.transform.localScale;
        return t;
    }

    void Update() {
        elapsed += Time.deltaTime;
        float p = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
        if (kind == Kind.Value) {
            if (onUpdate != null) gameObject.SendMessage(onUpdate, Value(p));
        } else if (p < 1f) {
            float fade = 1f - p;
            if (kind == Kind.PunchScale) transform.localScale = original + amount * (Mathf.Sin(p * Mathf.PI * 4f) * fade);
            else if (kind == Kind.ShakeScale) transform.localScale = original + Shake() * fade;
            else Place(original + Shake() * fade);
        }
        if (p >= 1f) {
            Finish();
            if (onComplete != null) gameObject.SendMessage(onComplete);
        }
    }

    object Value(float p) {
        if (from is int a && to is int b) return (int)(a + (b - a) * p);
        return Num(from) + (Num(to) - Num(from)) * p;
    }

    Vector3 Shake() {
        return new Vector3(UnityEngine.Random.Range(-amount.x, amount.x), UnityEngine.Random.Range(-amount.y, amount.y),
            UnityEngine.Random.Range(-amount.z, amount.z));
    }

    void Place(Vector3 position) {
        if (local) transform.localPosition = position; else transform.position = position;
    }

    void Finish() {
        if (kind == Kind.ShakePosition) Place(original);
        else if (kind != Kind.Value) transform.localScale = original;
        enabled = false;
        Destroy(this);
    }
}
