// Stand-ins for Unity's assets: TextAsset, Texture/Texture2D, Sprite, AudioClip, Material, and
// Resources, which reads them from the Resources folder beside the game's assembly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
        public int width { get; internal set; } = 100;
        public int height { get; internal set; } = 100;
    }

    /// <summary>A blank image: only its name and size are known.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
    }

    /// <summary>A silent clip: its length comes from the wav file's header.</summary>
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    /// <summary>A material keeps the named float and vector values set on it.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();

        public void SetFloat(string key, float value) { m_Floats[key] = value; }

        public float GetFloat(string key)
        {
            float v;
            return m_Floats.TryGetValue(key, out v) ? v : 0;
        }

        public void SetTextureOffset(string key, Vector2 value) { m_Vectors[key + "_Offset"] = value; }

        public void SetVector(string key, Vector4 value) { m_Vectors[key] = value; }

        public Vector4 GetVector(string key)
        {
            Vector4 v;
            return m_Vectors.TryGetValue(key, out v) ? v : new Vector4(0, 0, 0, 0);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int m_DoneFrame;

        public bool isDone { get { return Engine.FrameCount >= m_DoneFrame; } }

        internal IEnumerator Wait()
        {
            while (!isDone) yield return null;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;

        /// <summary>Asking for the asset before isDone finishes the load at once, as in Unity.</summary>
        public Object asset { get { return m_Asset; } }
    }

    public static class Resources
    {
        private static readonly string[] s_Extensions = { ".prefab", ".csv", ".txt", ".png", ".wav" };
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        /// <summary>The Resources folder, beside the game's assembly.</summary>
        public static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        internal static void ClearCache() { s_Cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>The asset at path of the given type, or null, as Unity answers a missing path.</summary>
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            foreach (var ext in s_Extensions)
            {
                var asset = LoadFile(path, ext);
                if (asset == null) continue;
                var result = AsType(asset, type);
                if (result != null) return result;
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        /// <summary>Answers on the next frame.</summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded at once, before this returns, and only isDone waits, turning
            // true one frame later, where Unity loads in the background for as long as the load
            // takes.
            return new ResourceRequest { m_Asset = Load(path, type), m_DoneFrame = Engine.FrameCount + 1 };
        }

        private static Object AsType(Object asset, Type type)
        {
            if (type == null || type.IsInstanceOfType(asset)) return asset;
            var go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            var tex = asset as Texture2D;
            if (tex != null && type == typeof(Sprite)) return new Sprite { texture = tex, name = tex.name };
            return null;
        }

        private static Object LoadFile(string path, string ext)
        {
            string key = path + ext;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached)) return cached;
            var file = Path.Combine(Root, path + ext);
            if (!File.Exists(file)) return null;
            Object asset;
            string name = Path.GetFileName(path);
            switch (ext)
            {
                case ".prefab":
                    asset = Prefab.Load(file, name);
                    break;
                case ".png":
                    asset = ReadImage(file);
                    break;
                case ".wav":
                    asset = new AudioClip { length = WavLength(file) };
                    break;
                default:
                    asset = new TextAsset { text = File.ReadAllText(file) };
                    break;
            }
            asset.name = name;
            s_Cache[key] = asset;
            return asset;
        }

        private static Texture2D ReadImage(string file)
        {
            var head = new byte[24];
            using (var f = File.OpenRead(file)) f.Read(head, 0, head.Length);
            // A PNG's IHDR holds its width and height, big-endian, at bytes 16 and 20.
            if (head[1] == 'P' && head[2] == 'N' && head[3] == 'G')
            {
                return new Texture2D(head[16] << 24 | head[17] << 16 | head[18] << 8 | head[19], head[20] << 24 | head[21] << 16 | head[22] << 8 | head[23]);
            }
            // A file that is not a PNG gets 100 by 100 here whatever its real size, where Unity
            // imports the image with its own size.
            return new Texture2D(100, 100);
        }

        private static float WavLength(string file)
        {
            var data = File.ReadAllBytes(file);
            if (data.Length < 44 || data[0] != 'R') return 0;
            int byteRate = BitConverter.ToInt32(data, 28);
            // Unity decodes the clip; here the length is the bytes after a 44-byte header divided
            // by the byte rate read at offset 28, and a file shorter than 44 bytes or not starting
            // with 'R' gets 0.
            return byteRate > 0 ? (data.Length - 44) / (float)byteRate : 0;
        }
    }
}
