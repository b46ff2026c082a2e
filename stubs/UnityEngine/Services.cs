// Stand-in for UnityEngine (services): Application, Screen, PlayerPrefs, Resources and assets, Debug, WWW/UnityWebRequest,
// AndroidJava*, audio, camera, renderers, particles, textures, GUI and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        internal static string persistent = Path.Combine(AppContext.BaseDirectory, "persistent");
        public static string persistentDataPath => persistent;
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static NetworkReachability internetReachability => EngineHost.reachability;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Always gives "1.0", whereas Unity returns the version set for the project.
        /// </summary>
        public static string version => "1.0";
        /// <summary>
        /// Only prints the URL, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1080 by 1920, while Unity reports the real display, so
        /// Camera.aspect and the screen-to-world mapping below always work on these numbers.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
    public static class SystemInfo
    {
        /// <summary>
        /// Made from the host platform and machine name, not from a device model as in Unity.
        /// </summary>
        public static string deviceModel => Environment.OSVersion.Platform + " " + Environment.MachineName;
    }

    // kept in a JSON file in Application.persistentDataPath
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints { get; set; } = new(); public Dictionary<string, float> floats { get; set; } = new(); public Dictionary<string, string> strings { get; set; } = new(); }
        static Store s = new Store();
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        internal static void Load()
        {
            s = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Store>(System.IO.File.ReadAllText(File)) ?? new Store() : new Store();
        }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(s));
        }
        static void Drop(string key) { s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key); }
        public static void SetInt(string key, int value) { Drop(key); s.ints[key] = value; }
        public static void SetString(string key, string value) { Drop(key); s.strings[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) => s.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => s.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void DeleteKey(string key) => Drop(key);
    }

    public class TextAsset : Object
    {
        byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { var t = Encoding.UTF8.GetString(data); return t.Length > 0 && t[0] == '\uFEFF' ? t.Substring(1) : t; } }
        public override string ToString() => text;
    }
    public class Texture : Object { public int width { get; set; } public int height { get; set; } }
    public enum TextureFormat { RGB24 = 3 }
    public class Texture2D : Texture
    {
        readonly TextureFormat format;
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { this.width = width; this.height = height; format = textureFormat; }
        // nothing is drawn here: what is read from the screen is blank
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public byte[] EncodeToPNG()
        {
            int bpp = format == TextureFormat.RGB24 ? 3 : 4;
            // No pixels go in. Each row is one zero filter byte plus zeroed pixel bytes, for
            // example 7 bytes per row for a 2-pixel-wide RGB24 texture. So the PNG is all black,
            // or fully transparent with four channels, while Unity encodes the texture's pixels.
            var raw = new byte[(width * bpp + 1) * height];
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            BE(ihdr, 0, width); BE(ihdr, 4, height);
            ihdr[8] = 8; ihdr[9] = (byte)(bpp == 3 ? 2 : 6);
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[4]; BE(head, 0, data.Length); s.Write(head);
            var td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(td);
            uint crc = 0xFFFFFFFF;
            foreach (var b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            BE(head, 0, (int)~crc); s.Write(head);
        }
    }
    public class Sprite : Object
    {
        public Rect rect { get; set; } = new Rect(0, 0, 100, 100);
    }
    public class AudioClip : Object { public float length { get; set; } }
    public class Shader : Object { public static void WarmupAllShaders() { } }
    public class AssetBundle : Object { }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
        internal static void Clear() => loaded.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (loaded.TryGetValue((path, type), out var hit) && hit) return hit;
            Object o = null;
            if (type == typeof(TextAsset))
            {
                foreach (var ext in new[] { ".json", ".txt", ".bytes", ".csv", ".xml" })
                {
                    var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(f)) { o = new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) }; break; }
                }
            }
            if (o == null && EngineHost.resourceProvider != null)
            {
                // what the host makes here is an asset (a prefab): it is not in the scene and does not wake up
                World.assetScope++;
                try { o = EngineHost.resourceProvider(path); }
                finally { World.assetScope--; }
                if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) o = g.GetComponent(type);
                if (o != null && !type.IsInstanceOfType(o)) o = null;
            }
            // Unity returns null for an asset it cannot find. Here only a TextAsset, or a type
            // that is abstract and not a Component, can come back null; anything else gets a
            // placeholder.
            if (o == null && type != typeof(TextAsset))
            {
                // missing art or prefab: a blank placeholder named after the path
                var n = Path.GetFileName(path);
                World.assetScope++;
                try
                {
                    if (type == typeof(Object) || type == typeof(GameObject)) o = new GameObject(n);
                    else if (typeof(Component).IsAssignableFrom(type)) o = new GameObject(n).GetComponent(type);
                    else if (!type.IsAbstract) { o = (Object)Activator.CreateInstance(type, true); o.name = n; }
                }
                finally { World.assetScope--; }
            }
            if (o != null) loaded[(path, type)] = o;
            return o;
        }
        /// <summary>
        /// Unloads nothing, and every cached entry in loaded stays, while Unity frees assets that
        /// are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(Text(message));
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + Text(message));
        public static void LogException(Exception e)
        {
            Console.Out.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }
        static string Text(object m) => m == null ? "Null" : m is Object o && !o ? "null" : m.ToString();
    }

    // real HTTP GET (or a local file) on a background task; isDone waits for the answer so that runs repeat exactly
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        byte[] data;
        string err;
        public string url { get; }

        public WWW(string url)
        {
            this.url = url;
            var target = Rewrite(url);
            task = Task.Run(async () =>
            {
                try
                {
                    if (target.StartsWith("jar:")) target = target.Substring(4);
                    if (target.StartsWith("file://")) target = new Uri(target).LocalPath;
                    if (Path.IsPathRooted(target)) { data = File.ReadAllBytes(target); return; }
                    if (EngineHost.reachability == NetworkReachability.NotReachable) { err = "Cannot resolve destination host"; return; }
                    using var resp = await http.GetAsync(target);
                    data = await resp.Content.ReadAsByteArrayAsync();
                    if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
                catch (Exception e) { err = e is TaskCanceledException ? "Request timeout" : e.Message; data = null; }
            });
        }
        internal static string Rewrite(string url)
        {
            foreach (var kv in EngineHost.urlRewrites.OrderByDescending(k => k.Key.Length))
                if (url.StartsWith(kv.Key)) return kv.Value + url.Substring(kv.Key.Length);
            return url;
        }
        /// <summary>
        /// Blocks the calling thread until the request ends, so keepWaiting is always false and a
        /// coroutine never waits a frame on it. Unity's isDone returns false at once while loading.
        /// </summary>
        public bool isDone { get { task.Wait(); return true; } }
        public string error { get { task.Wait(); return err; } }
        public byte[] bytes { get { task.Wait(); return data ?? new byte[0]; } }
        public string text { get { var b = bytes; var t = Encoding.UTF8.GetString(b); return t.Length > 0 && t[0] == '\uFEFF' ? t.Substring(1) : t; } }
        public override bool keepWaiting => !isDone;
        public void Dispose() { }
    }

    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        internal object target;
        internal Type type;
        internal AndroidJavaObject() { }
        internal static AndroidJavaObject Wrap(object o) => o == null ? null : o as AndroidJavaObject ?? new AndroidJavaObject { target = o, type = o.GetType() };

        public void Call(string methodName, params object[] args) => Run(target, methodName, args);
        public void Dispose() { }

        internal object Run(object on, string name, object[] args)
        {
            if (type == null) return null;
            args ??= new object[0];
            var m = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length && (x.IsStatic || on != null));
            if (m == null) return null;
            var ps = m.GetParameters();
            var a = new object[args.Length];
            for (int i = 0; i < a.Length; i++) a[i] = Arg(args[i], ps[i].ParameterType);
            try { return m.Invoke(m.IsStatic ? null : on, a); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
        }
        static object Arg(object v, Type t)
        {
            if (v is AndroidJavaObject j && !t.IsInstanceOfType(v)) v = j.target;
            if (v == null || t.IsInstanceOfType(v)) return v;
            if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) return Convert.ChangeType(v, t);
            return v;
        }
        internal static T To<T>(object v)
        {
            if (v == null) return default;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)Wrap(v);
            if (v is T t) return t;
            return (T)Convert.ChangeType(v, typeof(T));
        }
    }

    // Java classes answered by .NET stand-ins registered under the Java class name
    public class AndroidJavaClass : AndroidJavaObject
    {
        static readonly Dictionary<string, Type> registry = new Dictionary<string, Type> { ["com.unity3d.player.UnityPlayer"] = typeof(UnityPlayerStandIn) };
        public static void Register(string javaClassName, Type standIn) { registry[javaClassName] = standIn; }
        internal static Type Find(string name) => registry.TryGetValue(name, out var t) ? t : null;

        public AndroidJavaClass(string className) { type = Find(className); }
        public void CallStatic(string methodName, params object[] args) => Run(null, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => To<T>(Run(null, methodName, args));
        public T GetStatic<T>(string fieldName)
        {
            if (type == null) return default;
            var f = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (f != null) return To<T>(f.GetValue(null));
            var p = type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
            return p != null ? To<T>(p.GetValue(null)) : default;
        }
        public void SetStatic<T>(string fieldName, T value)
        {
            if (type == null) return;
            var f = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (f != null) { f.SetValue(null, value); return; }
            type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static)?.SetValue(null, value);
        }

        class UnityPlayerStandIn
        {
            public static Activity currentActivity = new Activity();
            public class Activity { public void runOnUiThread(AndroidJavaRunnable r) => r(); }
        }
    }

    // a C# object standing for a Java interface: the Java side calls its methods by name
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
        public virtual object Invoke(string methodName, params object[] args)
        {
            args ??= new object[0];
            var m = GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) return null;
            try { return m.Invoke(this, args); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets the flag, and no sound is made. Unlike Unity, a clip never ends by itself
        /// here, so isPlaying stays true until Pause or Stop.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
    }
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public float aspect => (float)Screen.width / Screen.height;
        public static Camera main
        {
            get
            {
                // When no enabled camera has the MainCamera tag, any enabled camera is returned,
                // whereas Unity gives null in that case.
                var cams = World.FindAll(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToList();
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            var local = new Vector3((p.x / Screen.width - 0.5f) * 2 * w, (p.y / Screen.height - 0.5f) * 2 * h, p.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(l.x / (2 * w) + 0.5f, l.y / (2 * h) + 0.5f, l.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
    }
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;
    }
    public sealed class MeshRenderer : Renderer { }
    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        /// <summary>
        /// points starts empty and nothing here resizes it, so every position passed is dropped,
        /// while Unity keeps as many as positionCount.
        /// </summary>
        public void SetPositions(Vector3[] positions) { for (int i = 0; i < positions.Length && i < points.Length; i++) points[i] = positions[i]; }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => Play(true);
        /// <summary>
        /// Only sets isPlaying on this system and its children, and nothing is emitted.
        /// </summary>
        public void Play(bool withChildren) { isPlaying = true; if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.isPlaying = true; }
    }

    public sealed class Animator : Behaviour
    {
    }

    public static class GUI
    {
        // nothing draws an immediate-mode GUI here: a button is pressed only when the host says so (EngineHost.PressGUI)
        internal static string pressed;
        internal static bool hit;
        public static bool Button(Rect position, string text)
        {
            if (text != pressed) return false;
            hit = true;
            return true;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, opts);
    }
}

namespace UnityEngine.Networking
{
    // only the namespace is imported by the scripts; nothing of the class is called
    public class UnityWebRequest { }
}
