// Stand-in for Unity's rendering, audio, resources, clipboard and Android bridge: nothing is drawn, played or sent; calls are recorded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// A settable field that is true unless changed, while Unity's isSupported is read-only and
        /// reports whether the shader can run on the device's graphics card.
        /// </summary>
        public bool isSupported = true;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        // Every value set through SetTexture/SetFloat/SetVector, by property name (stand-in only).
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        /// <summary>
        /// The shader argument is dropped; in Unity the shader defines the material's properties
        /// and their defaults.
        /// </summary>
        public Material(Shader shader) { }
        public void SetTexture(string name, Texture value) => Values[name] = value;
        public void SetFloat(string name, float value) => Values[name] = value;
        public void SetVector(string name, Vector4 value) => Values[name] = value;
    }

    public class Texture : Object { }

    public class RenderTexture : Texture { }

    public class Texture2D : Texture
    {
        public readonly int width, height;

        // Size from the PNG header (IHDR: big-endian width and height at bytes 16 and 20); 0 when it is no PNG.
        internal Texture2D(byte[] png)
        {
            if (png == null || png.Length < 24 || png[1] != 'P' || png[2] != 'N' || png[3] != 'G') return;
            width = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19];
            height = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
        }
    }

    public class Sprite : Object
    {
        public Rect rect;

        /// <summary>
        /// Texture and pivot are discarded and only rect is kept, while Unity's sprite refers to
        /// its texture and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
    }

    public static class Resources
    {
        // Assets/Resources/<path>.png under the working folder, null when missing; the sprite is named after the last part of path.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine("Assets", "Resources", path + ".png");
            // Only Sprite loads, and only from a .png under Assets/Resources; Unity's Load returns
            // any asset type from any Resources folder built into the project.
            if (typeof(T) != typeof(Sprite) || !File.Exists(file)) return null;
            var tex = new Texture2D(File.ReadAllBytes(file));
            return new Sprite { name = path.Split('/').Last(), rect = new Rect(0, 0, tex.width, tex.height) } as T;
        }
    }

    public static class Graphics
    {
        static Graphics() => EngineHost.ResetHooks += () => Blits.Clear();
        public static readonly List<(RenderTexture source, RenderTexture destination, Material material)> Blits =
            new List<(RenderTexture, RenderTexture, Material)>();

        public static void Blit(RenderTexture source, RenderTexture destination, Material material) =>
            Blits.Add((source, destination, material));
    }

    public static class SystemInfo
    {
        static SystemInfo() => EngineHost.ResetHooks += () => supportsImageEffects = true;
        public static bool supportsImageEffects = true;
    }

    public class Camera : Behaviour { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Vector2 size;
    }

    public class MeshRenderer : Component
    {
        Material mat;
        public Material material => mat ??= new Material(null);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        static AudioSource() => EngineHost.ResetHooks += () => Played.Clear();
        public static readonly List<(AudioSource source, AudioClip clip, float volume)> Played =
            new List<(AudioSource, AudioClip, float)>();

        public void PlayOneShot(AudioClip clip, float volumeScale) => Played.Add((this, clip, volumeScale));
    }

    public static class GUIUtility
    {
        static GUIUtility() => EngineHost.ResetHooks += () => systemCopyBuffer = "";
        public static string systemCopyBuffer = "";
    }

    public class TextEditor
    {
        public string text = "";
        bool all;
        public void SelectAll() => all = true;
        public void Copy() { if (all) GUIUtility.systemCopyBuffer = text; }
    }

    // Records each Java call in Calls: "new cls(args)", "cls.field", "cls.method(args)" for statics, "method(args)" on objects.
    public class AndroidJavaObject
    {
        static AndroidJavaObject() => EngineHost.ResetHooks += () => Calls.Clear();
        public static readonly List<string> Calls = new List<string>();
        protected string name;

        private protected AndroidJavaObject() { }

        public AndroidJavaObject(string className, params object[] args)
        {
            name = className;
            Calls.Add("new " + className + "(" + Join(args) + ")");
        }

        static string Join(object[] args) =>
            string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.name : a?.ToString() ?? "null"));

        // Java's values are unknown here: an object result is a new recorded-name object, anything else the default.
        static T Record<T>(string rec)
        {
            Calls.Add(rec);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject { name = rec } : default;
        }

        public void Call(string method, params object[] args) => Record<object>(method + "(" + Join(args) + ")");
        public T Call<T>(string method, params object[] args) => Record<T>(method + "(" + Join(args) + ")");
        public T CallStatic<T>(string method, params object[] args) => Record<T>(name + "." + method + "(" + Join(args) + ")");
        public T GetStatic<T>(string field) => Record<T>(name + "." + field);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { name = className; }
    }
}
