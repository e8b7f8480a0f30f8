// Stand-in for the phone under Unity: Application, Screen, PlayerPrefs (kept in a file in
// persistentDataPath, a folder beside the running program), Texture2D (a blank pixel buffer that
// encodes to a valid PNG; no renderer to read from) and the Android Java side (AndroidJavaClass,
// AndroidJavaObject), which records the calls made on each object and reports startActivity.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Fixed to false here; Unity reports true when running inside the Editor.
        /// </summary>
        public static bool isEditor { get { return false; } }

        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "persistent")).FullName; }
        }

        public static void OpenURL(string url)
        {
            // Only logs the URL, where Unity hands it to the system to open.
            Debug.Log("[phone] opens " + url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed to a 720 by 1280 portrait screen; Unity reports the device's real resolution.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                return values ??= File.Exists(FilePath)
                    ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var value) ? int.Parse(value) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, "" + value);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            // Each set is written to the file at once; Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(FilePath);
        }
    }

    public enum TextureFormat
    {
        RGB24
    }

    public class Texture2D : Object
    {
        private readonly int width, height;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>No renderer here: the pixels stay blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            var pixels = new MemoryStream();
            using (var deflate = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                for (var y = 0; y < height; y++)
                {
                    deflate.WriteByte(0);
                    deflate.Write(new byte[width * 3]);
                }
            }
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 2;
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var body = type.Select(c => (byte)c).Concat(data).ToArray();
            var number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(body);
            var crc = 0xFFFFFFFFu;
            foreach (var b in body)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
                }
            }
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            png.Write(number);
        }
    }

    /// <summary>
    /// A Java object on the phone: set* and putExtra calls are kept as its values, so an intent
    /// shows its action, type and extras as the phone gets them.
    /// </summary>
    public class AndroidJavaObject
    {
        protected readonly string className;
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className + (args.Length > 0 ? "(" + string.Join(", ", args) + ")" : "");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            // Returns this object itself as T, not the result of a Java method as in Unity.
            Call(methodName, args);
            return (T)(object)this;
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity")
            {
                Debug.Log("[phone] startActivity " + args[0]);
            }
            else
            {
                values[methodName == "putExtra" ? "" + args[0] : methodName] = args[args.Length - 1];
            }
        }

        public override string ToString()
        {
            return className + " {" + string.Join(", ", values.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        /// <summary>A string field gives its qualified name; an object field a new object.</summary>
        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(string) ? (T)(object)(className + "." + fieldName) : (T)(object)new AndroidJavaObject(className + "." + fieldName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            // Calls nothing on the Java side: returns a new object named after the call and its
            // arguments, such as android.net.Uri.parse(...).
            return (T)(object)new AndroidJavaObject(className + "." + methodName, args);
        }
    }
}
