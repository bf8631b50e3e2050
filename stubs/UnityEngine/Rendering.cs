// Stand-in for Unity's renderers, Material, Texture, RenderTexture, Sprite, Mesh, Light, RenderSettings, QualitySettings and SystemInfo (UnityEngine): plain holders, no drawing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] _materials = new Material[0];

        public Material material
        {
            // The getter returns the stored material itself, so a change to it also reaches
            // anything else holding that material; Unity's getter instead gives this renderer its
            // own copy on first access.
            get => _materials.Length > 0 ? _materials[0] : null;
            set
            {
                // A new array, so clones that copied the field keep their own materials.
                var list = (Material[])_materials.Clone();
                if (list.Length == 0) list = new Material[1];
                list[0] = value;
                _materials = list;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])_materials.Clone();
            set => _materials = value == null ? new Material[0] : (Material[])value.Clone();
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();

        public Material() { }

        public Material(Material source)
        {
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            vectors = new Dictionary<string, Vector4>(source.vectors);
            textureOffsets = new Dictionary<string, Vector2>(source.textureOffsets);
            mainTexture = source.mainTexture;
        }

        /// <summary>The "_Color" property.</summary>
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get; set; }

        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetColor(string name, Color value) => colors[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var f) ? f : 0f;
        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out var v) ? v : default(Vector4);
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public void SetTextureOffset(string name, Vector2 value) => textureOffsets[name] = value;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Release does nothing here, while Unity's frees the texture's GPU memory.
        /// </summary>
        public void Release() { }
    }

    public class Sprite : Object { }

    public class Mesh : Object { }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public static class RenderSettings
    {
        public static float ambientIntensity { get; set; } = 1f;
        public static Color ambientLight { get; set; }
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static Material skybox { get; set; }
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>Settable by the host to try the device-name rules.</summary>
        public static string graphicsDeviceName { get; internal set; } = "Null Device";
        /// <summary>
        /// Fixed at 4096 unless the host sets it, while Unity reports the device's real system
        /// memory in megabytes.
        /// </summary>
        public static int systemMemorySize { get; internal set; } = 4096;
    }
}
