// Stand-in for Unity's Resources and TextAsset (UnityEngine): text files from Resources/ beside the game assembly.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        /// Reads Resources/<path>.* as a TextAsset; null when missing or for other asset types.
        public static T Load<T>(string path) where T : Object
        {
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
                return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(full) };
            return null;
        }
    }
}
