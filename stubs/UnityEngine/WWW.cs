// Stand-in for the Unity engine's WWW, WWWForm, AssetBundle and Caching. There is no network here: a "file://" URL
// or a plain path reads that local file, any other URL fails as an unreachable host. A WWW finishes at once and can
// be yielded in a coroutine (the engine resumes the coroutine when it is done). An asset bundle file is a JSON
// object mapping each asset's name to the asset, written as Resources.Load reads one (see Serializer.ReadAsset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public sealed class WWW : IEnumerator
    {
        readonly string url;
        readonly string text;
        AssetBundle bundle;

        WWW(string url, string text, string error)
        {
            this.url = url;
            this.text = text;
            this.error = error;
        }

        public bool isDone
        {
            get { return true; }
        }

        /// <summary>Null, or what went wrong.</summary>
        public string error { get; private set; }

        /// <summary>The downloaded asset bundle, or null when the download failed or the data is not one.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && error == null)
                {
                    bundle = AssetBundle.Read(url, text);
                    if (bundle == null)
                        Debug.LogError("The AssetBundle '" + url + "' can't be loaded because its data is not an asset bundle.");
                }
                return bundle;
            }
        }

        /// <summary>The bundle of that URL and version from the cache, or read and put in the cache.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string cached;
            if (Caching.cache.TryGetValue(url + "#" + version, out cached))
                return new WWW(url, cached, null);
            string error;
            var text = Read(url, out error);
            if (error == null && AssetBundle.Read(url, text) == null)
                error = "'" + url + "' is not a valid AssetBundle.";
            if (error == null)
                Caching.cache[url + "#" + version] = text;
            return new WWW(url, text, error);
        }

        static string Read(string url, out string error)
        {
            error = null;
            var path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring("file://".Length) : url;
            if (path.Contains("://"))
            {
                error = "Cannot resolve destination host";
                return null;
            }
            if (!File.Exists(path))
            {
                error = "Couldn't open file " + path;
                return null;
            }
            return File.ReadAllText(path);
        }

        object IEnumerator.Current
        {
            get { return null; }
        }

        bool IEnumerator.MoveNext()
        {
            return !isDone;
        }

        void IEnumerator.Reset()
        {
        }
    }

    /// <summary>The fields and files of a form to post; the platform stand-ins that post it print them.</summary>
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal readonly List<FormFile> files = new List<FormFile>();

        internal sealed class FormFile
        {
            public string fieldName;
            public byte[] contents;
            public string fileName;
            public string mimeType;
        }

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            files.Add(new FormFile { fieldName = fieldName, contents = contents, fileName = fileName, mimeType = mimeType });
        }
    }

    public sealed class AssetBundle : Object
    {
        readonly List<Object> assets = new List<Object>();

        internal static AssetBundle Read(string url, string text)
        {
            JObject json;
            try
            {
                json = JObject.Parse(text);
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                return null;
            }
            var bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(url) };
            foreach (var property in json.Properties())
            {
                var asset = Serializer.ReadAsset(property.Value.ToString());
                if (asset == null)
                    continue;
                asset.name = property.Name;
                bundle.assets.Add(asset);
            }
            return bundle;
        }

        public Object[] LoadAllAssets(Type type)
        {
            return assets.Where(type.IsInstanceOfType).ToArray();
        }
    }

    /// <summary>The bundles that WWW.LoadFromCacheOrDownload keeps, by URL and version.</summary>
    public static class Caching
    {
        internal static readonly Dictionary<string, string> cache = new Dictionary<string, string>();

        public static bool CleanCache()
        {
            cache.Clear();
            return true;
        }
    }
}
