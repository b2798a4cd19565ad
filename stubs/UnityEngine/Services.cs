// Stand-in for the Unity engine (UnityEngine), which can't be had here: PlayerPrefs, Debug, Input, location, SystemInfo, Application, Resources, WWW and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Values kept in a JSON file, read when first needed after FilePath is set and written on
    /// every change. A key holds one type; reading it as another type gives the default.
    /// </summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static string filePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "CardGame", "playerprefs.json");
        private static Store store;

        public static string FilePath
        {
            set
            {
                filePath = value;
                store = null;
            }
        }

        private static Store Data => store ?? (store = Read());

        private static Store Read()
        {
            Store read = null;
            if (File.Exists(filePath))
            {
                try
                {
                    read = JsonConvert.DeserializeObject<Store>(File.ReadAllText(filePath));
                }
                catch (Exception e)
                {
                    Debug.LogError("PlayerPrefs: can't read " + filePath + ": " + e.Message);
                }
            }
            if (read == null)
            {
                read = new Store();
            }
            read.ints = read.ints ?? new Dictionary<string, int>();
            read.floats = read.floats ?? new Dictionary<string, float>();
            read.strings = read.strings ?? new Dictionary<string, string>();
            return read;
        }

        public static void Save()
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(filePath));
            Directory.CreateDirectory(folder);
            File.WriteAllText(filePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
        }

        private static void Forget(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Data.ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Each Set writes the whole file at once in this stub, while Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Forget(key);
            Data.ints[key] = value;
            Save();
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float value;
            return Data.floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Forget(key);
            Data.floats[key] = value;
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Data.strings.TryGetValue(key, out value) ? value : defaultValue;
        }
    }

    /// <summary>Log lines go to standard output.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message == null ? "Null" : message.ToString());
        /// <summary>
        /// LogError prints exactly as Log does here, on standard output with no error marking,
        /// whereas Unity records it as an error entry in its log.
        /// </summary>
        public static void LogError(object message) => Log(message);
    }

    public static class Input
    {
        /// <summary>The pointer; the host sets it.</summary>
        public static Vector3 mousePosition { get; set; }

        public static LocationService location { get; } = new LocationService();
    }

    public enum LocationServiceStatus
    {
        Stopped,
        Initializing,
        Failed
    }

    public struct LocationInfo
    {
        public float latitude { get; }
        public float longitude { get; }
        public float altitude { get; }
        public float horizontalAccuracy { get; }
        public double timestamp { get; }
    }

    /// <summary>A device with location turned off.</summary>
    public class LocationService
    {
        public bool isEnabledByUser => false;
        public LocationServiceStatus status => LocationServiceStatus.Stopped;
        public LocationInfo lastData => new LocationInfo();
        public void Start() { }
        public void Stop() { }
    }

    public static class SystemInfo
    {
        private static string deviceId;

        /// <summary>By default the hex SHA1 of this machine's and user's names; the host may set another.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + Environment.UserName));
                    deviceId = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return deviceId;
            }
            set { deviceId = value; }
        }
    }

    public static class Application
    {
        /// <summary>
        /// The address is only printed in this stub, whereas Unity hands it to the device to open,
        /// usually in the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }

    /// <summary>
    /// Prefabs are builders the host adds. Load builds the prefab once as an asset, outside any
    /// scene; Instantiate of that asset runs the builder again.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

        public static void Add(string path, Func<GameObject> build)
        {
            builders[path] = build;
            assets.Remove(path);
        }

        public static Object Load(string path)
        {
            GameObject asset;
            if (assets.TryGetValue(path, out asset) && !asset.destroyed)
            {
                return asset;
            }
            Func<GameObject> build;
            if (!builders.TryGetValue(path, out build))
            {
                return null;
            }
            Engine.assetDepth++;
            try
            {
                asset = build();
            }
            finally
            {
                Engine.assetDepth--;
            }
            if (ReferenceEquals(asset, null))
            {
                return null;
            }
            asset.prefabBuilder = build;
            assets[path] = asset;
            return asset;
        }

        internal static void Clear()
        {
            foreach (GameObject asset in assets.Values)
            {
                Engine.MarkDestroyed(asset);
            }
            builders.Clear();
            assets.Clear();
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }
    }

    /// <summary>
    /// The request is made at once, synchronously, in the constructor: GET, or a form POST.
    /// error is null on success, else the exception's message or the HTTP status. The answer is read
    /// whole there, so Dispose has nothing left to release.
    /// </summary>
    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

        public WWW(string url) => Request(url, null);
        public WWW(string url, WWWForm form) => Request(url, form);

        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];

        /// <summary>Sized from the PNG header (big-endian width and height at bytes 16 and 20); 8x8 when not a PNG.</summary>
        public Texture2D texture
        {
            get
            {
                // Only the image size is read here, never the pixels, and a JPEG answer also gives
                // 8x8, whereas Unity decodes JPG as well as PNG data into the texture.
                if (bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G')
                {
                    return new Texture2D(8, 8);
                }
                return new Texture2D(ReadBigEndian(16), ReadBigEndian(20));
            }
        }

        public void Dispose()
        {
        }

        private int ReadBigEndian(int offset) => (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];

        private void Request(string address, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? client.GetAsync(address).GetAwaiter().GetResult()
                    : client.PostAsync(address, new FormUrlEncodedContent(form.fields)).GetAwaiter().GetResult();
                bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                text = Encoding.UTF8.GetString(bytes);
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
