// Stand-in for UnityEngine.Resources, TextAsset and AudioClip: assets are files under AppContext.BaseDirectory/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] audioExtensions = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache() => cache.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>
        /// Only files with the text or audio extensions listed above become assets, so loading a
        /// texture, prefab or other asset type gives null here, unlike Unity.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!Directory.Exists(Root)) return null;
            string target = path.Replace('\\', '/').Trim('/');
            foreach (string file in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
                string noExt = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
                if (!string.Equals(noExt, target, StringComparison.OrdinalIgnoreCase)) continue;
                Object asset = LoadFile(file);
                if (asset != null && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var found = new List<Object>();
            string dir = Path.Combine(Root, path.Replace('\\', '/').Trim('/'));
            if (!Directory.Exists(dir)) return found.ToArray();
            var files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                Object asset = LoadFile(file);
                if (asset != null && systemTypeInstance.IsInstanceOfType(asset)) found.Add(asset);
            }
            return found.ToArray();
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            var result = new T[all.Length];
            for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
            return result;
        }

        /// <summary>
        /// Any type and path give a new empty instance, cached under that key, while Unity only has
        /// its own fixed set of built-in resources.
        /// </summary>
        public static Object GetBuiltinResource(Type type, string path)
        {
            string key = "builtin:" + type.FullName + ":" + path;
            if (cache.TryGetValue(key, out Object o) && o) return o;
            o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileNameWithoutExtension(path);
            cache[key] = o;
            return o;
        }

        /// <summary>
        /// Nothing is freed and the asset cache is kept, while Unity unloads unreferenced assets.
        /// The operation comes back already finished.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };

        static Object LoadFile(string file)
        {
            if (cache.TryGetValue(file, out Object cached) && cached) return cached;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            Object asset = null;
            if (Array.IndexOf(textExtensions, ext) >= 0) asset = new TextAsset(File.ReadAllBytes(file));
            else if (Array.IndexOf(audioExtensions, ext) >= 0) asset = new AudioClip { length = ClipLength(file, ext) };
            if (asset == null) return null;
            asset.name = Path.GetFileNameWithoutExtension(file);
            cache[file] = asset;
            return asset;
        }

        /// <summary>
        /// Clip length comes only from a .len file beside the clip or from a WAV header, and is 0
        /// otherwise, while Unity reports the real length of every clip.
        /// </summary>
        static float ClipLength(string file, string ext)
        {
            string sidecar = file + ".len";
            if (File.Exists(sidecar) && float.TryParse(File.ReadAllText(sidecar).Trim(), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out float seconds)) return seconds;
            if (ext != ".wav") return 0f;
            try
            {
                using (var r = new BinaryReader(File.OpenRead(file)))
                {
                    if (Encoding.ASCII.GetString(r.ReadBytes(4)) != "RIFF") return 0f;
                    r.ReadInt32();
                    if (Encoding.ASCII.GetString(r.ReadBytes(4)) != "WAVE") return 0f;
                    int byteRate = 0;
                    while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                    {
                        string id = Encoding.ASCII.GetString(r.ReadBytes(4));
                        int size = r.ReadInt32();
                        if (id == "fmt ")
                        {
                            byte[] fmt = r.ReadBytes(size);
                            byteRate = BitConverter.ToInt32(fmt, 8);
                        }
                        else if (id == "data") return byteRate > 0 ? (float)size / byteRate : 0f;
                        else r.BaseStream.Seek(size, SeekOrigin.Current);
                        if ((size & 1) == 1 && id != "fmt ") r.BaseStream.Seek(1, SeekOrigin.Current);
                    }
                }
            }
            catch (IOException)
            {
            }
            return 0f;
        }
    }
}
