// Stand-in for the Unity engine (UnityEngine): assets and Resources.Load. Text assets come from the
// project's Resources/ folder (GAME_RESOURCES, else found above the program); art is a blank placeholder
// named after its path; a prefab is a placeholder object (see Simulation.Prefab).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// This does nothing here; in Unity it uploads changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        Texture2D mTexture;
        public Texture2D texture { get { return mTexture ?? (mTexture = new Texture2D { name = name }); } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static string folder;

        public static string Folder
        {
            get
            {
                if (folder != null) return folder;
                folder = Environment.GetEnvironmentVariable("GAME_RESOURCES");
                foreach (string start in new[] { Environment.CurrentDirectory, AppContext.BaseDirectory })
                    for (DirectoryInfo d = new DirectoryInfo(start); string.IsNullOrEmpty(folder) && d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "Resources", "Xml"))) folder = Path.Combine(d.FullName, "Resources");
                return folder ?? "Resources";
            }
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, null); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (type == null || type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in new[] { ".xml", ".txt", ".json", ".bytes" })
                {
                    string file = Path.Combine(Folder, path + ext);
                    if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
                }
                if (type == typeof(TextAsset)) return null;
                type = typeof(GameObject);
            }
            // A path with no file behind it still gives a placeholder prefab, component or asset,
            // whereas Unity's Resources.Load returns null for a missing asset; only a TextAsset
            // request comes back null here.
            if (type == typeof(GameObject)) return Simulation.Prefab(path, null);
            if (typeof(Component).IsAssignableFrom(type))
                return Simulation.Prefab(path, type).GetComponent(type);
            string key = type.FullName + ":" + path;
            if (!assets.TryGetValue(key, out Object asset))
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = path;
                assets[key] = asset;
            }
            return asset;
        }
    }
}
