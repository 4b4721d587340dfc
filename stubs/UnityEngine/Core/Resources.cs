// Stand-in for Unity's UnityEngine.Resources: TextAssets read from Assets/Resources under the working directory (src/),
// art, sound and material types as blank placeholders, a blank GameObject for a prefab file (Name.prefab), and a hook
// (standInLoader) for GameObject prefabs built in code.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>File extensions Unity imports as TextAsset, in the order they are tried.</summary>
        private static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".yaml", ".html", ".htm", ".fnt" };

        private static readonly Dictionary<string, Object> ourCache = new Dictionary<string, Object>();

        /// <summary>
        /// Stand-in API: a loader consulted first for every Load (path, requested type); return null to fall back to the
        /// default behaviour. This is the hook for prefabs (GameObject), which the stand-in cannot read from disk.
        /// </summary>
        public static Func<string, Type, Object> standInLoader;

        /// <summary>The folder resources are read from: Assets/Resources under the working directory.</summary>
        public static string standInRoot
        {
            get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            if (systemTypeInstance == null) systemTypeInstance = typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            string key = systemTypeInstance.FullName + "|" + path;
            Object cached;
            if (ourCache.TryGetValue(key, out cached) && cached) return cached;

            Object result = null;
            if (standInLoader != null) result = standInLoader(path, systemTypeInstance);
            if (result == null) result = loadDefault(path, systemTypeInstance);
            if (result != null && !systemTypeInstance.IsInstanceOfType(result)) result = null;
            // TextAssets are read afresh each time (files the game saves are seen); other assets are kept, as Unity keeps them.
            if (result != null && !(result is TextAsset)) ourCache[key] = result;
            return result;
        }

        private static Object loadDefault(string path, Type type)
        {
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = findFile(path, TextExtensions);
                if (file != null)
                {
                    TextAsset asset = new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                    return asset;
                }
                if (type == typeof(TextAsset)) return null;
            }
            if (type == typeof(Object))
            {
                // Untyped load: only what exists (TextAssets are handled above); blank stand-ins for art and sound files.
                string file = findFile(path, new[] { ".png", ".jpg", ".jpeg", ".tga", ".psd" });
                if (file != null) return placeholder(typeof(Texture2D), path);
                file = findFile(path, new[] { ".wav", ".ogg", ".mp3" });
                if (file != null) return placeholder(typeof(AudioClip), path);
                file = findFile(path, new[] { ".mat" });
                if (file != null) return placeholder(typeof(Material), path);
                return null;
            }
            if (isPlaceholderType(type)) return placeholder(type, path);
            if (type == typeof(GameObject) && findFile(path, new[] { ".prefab" }) != null)
            {
                // A prefab is art: a blank GameObject named after it stands for it.
                GameObject prefab = new GameObject(Path.GetFileName(path));
                StandInRuntime.makeAsset(prefab);
                return prefab;
            }
            return null;
        }

        private static string findFile(string path, string[] extensions)
        {
            string basePath = Path.Combine(standInRoot, path.Replace('/', Path.DirectorySeparatorChar));
            foreach (string ext in extensions)
            {
                string file = basePath + ext;
                if (File.Exists(file)) return file;
            }
            return null;
        }

        private static bool isPlaceholderType(Type type)
        {
            if (type.IsAbstract || type.IsInterface) return false;
            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)) return false;
            if (typeof(TextAsset).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type)) return false;
            return typeof(Object).IsAssignableFrom(type);
        }

        /// <summary>A blank instance of an art, sound or material type, named after the last part of its path.</summary>
        private static Object placeholder(Type type, string path)
        {
            string name = Path.GetFileName(path);
            Object result;
            if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                result = new Texture2D(64, 64);
            }
            else if (type == typeof(Sprite))
            {
                Texture2D texture = new Texture2D(64, 64);
                texture.name = name;
                result = Sprite.Create(texture, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Font))
            {
                result = new Font(name);
            }
            else
            {
                try
                {
                    result = (Object)Activator.CreateInstance(type, true);
                }
                catch (MissingMethodException)
                {
                    return null;
                }
            }
            result.name = name;
            return result;
        }

        public static Object GetBuiltinResource(Type type, string path)
        {
            string name = Path.GetFileNameWithoutExtension(path);
            Object o = type == typeof(Font) ? new Font(name) : placeholder(type, path);
            if (o != null) o.name = name;
            return o;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
