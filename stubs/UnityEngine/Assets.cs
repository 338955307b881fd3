// Stand-in for UnityEngine's assets: ScriptableObject, Resources, TextAsset, Sprite, Texture2D, Material (Unity is not rebuilt here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Lifecycle.Call(so, "Awake");
            Lifecycle.Call(so, "OnEnable");
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
        public override string ToString() { return content; }
    }

    public static class Resources
    {
        // Text files under <app>/Assets/Resources/<path>.<any extension>.
        public static T Load<T>(string path) where T : Object
        {
            // Any type other than TextAsset or Object gives null here; Unity's Resources.Load also
            // returns sprites, textures, prefabs and other assets.
            if (typeof(T) != typeof(TextAsset) && typeof(T) != typeof(Object)) return null;
            var full = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault();
            if (file == null && File.Exists(full)) file = full;
            if (file == null) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Texture, rect and pivot are ignored and the sprite holds none of them; Unity's
            // sprite keeps them.
            return new Sprite();
        }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;

        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader;
            objName = source.objName;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }

        public void SetInt(string name, int value) { props[name] = value; }

        internal override Object CloneAsset()
        {
            return new Material(this) { objName = objName + "(Clone)" };
        }
    }
}

namespace UnityEngine.Rendering
{
    // Only what src/CutoutMaskUI.cs writes into a material's stencil settings.
    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
}
