// Stand-in for the Unity engine's logging, render settings, device info, rendering, audio, particle and
// animation components, assets and inspector attributes: they keep their state, nothing is drawn or heard.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
    /// <summary>
    /// Messages go to standard error, not to the Unity console or player log; LogWarning and
    /// LogError only add a text prefix.
    /// </summary>
    public static class Debug {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Gizmos {
        public static Color color;

        /// <summary>
        /// Draws nothing, unlike Unity, which draws the sphere in the Scene view.
        /// </summary>
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class RenderSettings {
        public static bool fog;
        public static Color fogColor = Color.grey;
        public static Color ambientLight = Color.grey;
    }

    public static class SystemInfo {
        // The device is its folder: another persistentDataPath is another device.
        public static string deviceUniqueIdentifier => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(
            System.IO.Path.GetFullPath(Application.persistentDataPath)))).ToLowerInvariant();
        public static string deviceModel = "Stand-in Android phone";
        public static string operatingSystem = "Android OS 10 / API-29";
    }

    public class Camera : Behaviour {
        public float fieldOfView = 60;
    }

    public class Light : Behaviour {
    }

    public enum RenderMode { ScreenSpaceOverlay, WorldSpace }

    public class Canvas : Behaviour {
        public RenderMode renderMode;
    }

    public class CanvasGroup : Behaviour {
        public float alpha = 1;
    }

    public class Renderer : Component {
        public bool enabled = true;
        public Material sharedMaterial;

        /// <summary>
        /// Unity's material getter gives the renderer its own copy of the shared material, but this
        /// stub hands back sharedMaterial itself and makes a new one only when it is null.
        /// </summary>
        public Material material { get { return sharedMaterial ??= new Material(); } set { sharedMaterial = value; } }
    }

    public class MeshRenderer : Renderer {
        public bool receiveShadows = true;
    }

    public class Material : Object {
        public Vector2 mainTextureOffset;

        public void SetTextureOffset(string name, Vector2 offset) {
            // Only the main texture's offset is kept, and offsets for any other property name are
            // dropped, unlike Unity, which stores each named property.
            if (name == "_MainTex") mainTextureOffset = offset;
        }
    }

    // A system plays from its first use (play on awake) and stays alive for duration seconds after Play.
    public class ParticleSystem : Component {
        public float duration = 1;
        public bool isPlaying = true;
        float? startTime;

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public void Play(bool withChildren) {
            foreach (ParticleSystem p in Systems(withChildren)) { p.isPlaying = true; p.startTime = Time.time; }
        }

        public void Stop(bool withChildren) {
            foreach (ParticleSystem p in Systems(withChildren)) p.isPlaying = false;
        }

        public void Clear(bool withChildren) {
            foreach (ParticleSystem p in Systems(withChildren)) p.startTime = float.NegativeInfinity;
        }

        public bool IsAlive(bool withChildren) {
            foreach (ParticleSystem p in Systems(withChildren)) {
                p.startTime ??= Time.time;
                if (p.isPlaying && Time.time - p.startTime < p.duration) return true;
            }
            return false;
        }
    }

    public class Animator : Behaviour {
        public void SetBool(string name, bool value) { }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        /// <summary>
        /// time never advances while playing here; only Play and Stop reset it to 0, whereas Unity
        /// moves it along with playback.
        /// </summary>
        public float volume = 1, time;
        public bool loop, playOnAwake = true;
        public bool isPlaying { get; private set; }
        bool paused;

        public void Play() { isPlaying = true; paused = false; time = 0; }
        public void Pause() { if (isPlaying) { isPlaying = false; paused = true; } }
        public void UnPause() { if (paused) { isPlaying = true; paused = false; } }
        public void Stop() { isPlaying = paused = false; time = 0; }
    }

    public class AudioClip : Object {
    }

    public class Texture : Object {
    }

    public class Texture2D : Texture {
    }

    public class TextAsset : Object {
        public string text { get; }

        public TextAsset(string text) { this.text = text; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenu : Attribute {
        public ContextMenu(string itemName) { }
    }
}
