// Stand-in for the engine's assets: Resources with placeholder prefabs and blank assets, text
// assets, asset bundles read from plain folders, and WWW reading local files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        // The type of asset a folder holds, for the untyped Load; GameObject elsewhere.
        static readonly Dictionary<string, Type> Folders = new Dictionary<string, Type>
        {
            { "Sounds/", typeof(AudioClip) },
            { "Texture2D/", typeof(Texture2D) }
        };

        static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();
        static Dictionary<string, Type> _scripts;

        public static Object Load(string path)
        {
            // Unity loads whatever asset lies at the path; here the type comes only from the
            // folder prefix.
            return Load(path, Folders.FirstOrDefault(kv => path.StartsWith(kv.Key)).Value ?? typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // A GameObject is a placeholder prefab named after the path's last part, carrying the script
        // of that name where there is one; other assets are blank.
        public static Object Load(string path, Type type)
        {
            if (_loaded.TryGetValue((path, type), out Object found) && found)
            {
                return found;
            }
            // Unity returns null for a path with no asset, but here every path yields a
            // placeholder, so a missing resource goes unnoticed.
            string name = path.Substring(path.LastIndexOf('/') + 1);
            Object asset;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = EngineHost.NewAsset(name);
                if (Script(name) is Type script)
                {
                    EngineHost.Placeholders(go.AddComponent(script));
                }
                asset = type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type);
                asset.name = name;
            }
            _loaded[(path, type)] = asset;
            return asset;
        }

        internal static void Clear()
        {
            _loaded.Clear();
        }

        static Type Script(string name)
        {
            if (_scripts == null)
            {
                _scripts = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(t => t != null).ToArray();
                    }
                    foreach (Type t in types)
                    {
                        if (t.IsSubclassOf(typeof(MonoBehaviour)) && !t.IsAbstract && !t.IsGenericType)
                        {
                            _scripts.TryAdd(t.Name, t);
                        }
                    }
                }
            }
            return _scripts.TryGetValue(name, out Type type) ? type : null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }

        public override string ToString() => text;
    }

    public class AssetBundleManifest : Object
    {
        readonly string[] _bundles;

        internal AssetBundleManifest(string[] bundles)
        {
            _bundles = bundles;
        }

        public string[] GetAllAssetBundles() => (string[])_bundles.Clone();
    }

    // A bundle is a folder under <dataPath>/Assets: its files are text assets named
    // "assets/<folder>/<file>" in lower case. The manifest bundle is a text file naming one bundle
    // a line.
    public class AssetBundle : Object
    {
        readonly Dictionary<string, Func<Object>> _assets = new Dictionary<string, Func<Object>>();
        readonly List<Object> _made = new List<Object>();

        internal AssetBundle(string path, string assetsRoot)
        {
            if (Directory.Exists(path))
            {
                foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                {
                    string key = ("assets/" + Path.GetRelativePath(assetsRoot, file).Replace('\\', '/')).ToLowerInvariant();
                    _assets[key] = () => new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
                }
            }
            else
            {
                string[] bundles = File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
                _assets["assetbundlemanifest"] = () => new AssetBundleManifest(bundles) { name = "AssetBundleManifest" };
            }
        }

        public string[] GetAllAssetNames() => _assets.Keys.ToArray();

        public Object LoadAsset(string name)
        {
            // Only the full lower-case key matches here; Unity also finds a bundle asset by its
            // bare file name.
            if (!_assets.TryGetValue(name.ToLowerInvariant(), out Func<Object> make))
            {
                return null;
            }
            // Each call makes a fresh object, where Unity hands back the same instance for
            // repeated loads.
            Object asset = make();
            _made.Add(asset);
            return asset;
        }

        // With true the assets loaded from the bundle are destroyed too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                _made.ForEach(o => o._destroyed = true);
            }
            _destroyed = true;
        }
    }

    // Reads local files at once: jar:file://<D>!/assets/<name> is <D>/Assets/<name>, file://<path>
    // is the path. There is no network, so any other URL ends with an error.
    public class WWW
    {
        readonly string _path;
        readonly string _assetsRoot;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("jar:file://") && url.Contains("!/assets/"))
            {
                int bang = url.IndexOf("!/assets/", StringComparison.Ordinal);
                _assetsRoot = Path.Combine(url.Substring(11, bang - 11), "Assets");
                _path = Path.Combine(_assetsRoot, url.Substring(bang + 9));
            }
            else if (url.StartsWith("file://"))
            {
                _path = url.Substring(7);
                _assetsRoot = Path.GetDirectoryName(_path);
            }
            if (_path == null)
            {
                error = "Cannot connect to destination host (no network): " + url;
            }
            else if (!File.Exists(_path) && !Directory.Exists(_path))
            {
                error = "Couldn't open file " + _path;
            }
        }

        /// <summary>
        /// The form is ignored; Unity's WWW sends it as a POST.
        /// </summary>
        public WWW(string url, WWWForm form) : this(url)
        {
        }

        public string url { get; }
        public string error { get; }
        public bool isDone => true;
        public float progress => 1;

        public string text => error == null && File.Exists(_path) ? File.ReadAllText(_path) : "";

        public AssetBundle assetBundle => error == null ? new AssetBundle(_path, _assetsRoot) : null;
    }

    public class WWWForm
    {
        readonly Dictionary<string, string> _fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            // A repeated field name overwrites the earlier value; Unity's WWWForm keeps every
            // added field.
            _fields[fieldName] = value;
        }
    }
}
