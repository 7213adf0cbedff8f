// Stand-in for the Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): they hold plain values,
// converting to and from them implicitly. ObscuredPrefs keeps its keys in PlayerPrefs, so DeleteAll clears those.
namespace CodeStage.AntiCheat.ObscuredTypes {
    /// <summary>
    /// Unlike the toolkit, which keeps such values encrypted in memory under a random key, these
    /// types store and return the value unchanged.
    /// </summary>
    public struct ObscuredBool {
        readonly bool value;
        ObscuredBool(bool value) { this.value = value; }
        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.value; }
        public override string ToString() { return value.ToString(); }
    }

    public struct ObscuredInt {
        readonly int value;
        ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }
        public override string ToString() { return value.ToString(); }
    }

    public sealed class ObscuredString {
        readonly string value;
        ObscuredString(string value) { this.value = value; }
        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value?.value; }
        public override string ToString() { return value; }
    }

    public static class ObscuredPrefs {
        public static void DeleteAll() { UnityEngine.PlayerPrefs.DeleteAll(); }
    }
}
