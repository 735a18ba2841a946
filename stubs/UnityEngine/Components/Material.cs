// Stand-in for UnityEngine's Material (no GPU here): a shader and the property values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stores a shader and named float, colour, vector and texture values in dictionaries; unlike
    /// Unity, where these values reach the GPU and change what is drawn, here nothing reads them.
    /// </summary>
    public class Material : Object
    {
        private const string MainTextureName = "_MainTex";

        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>
        /// A copy of source: its shader and every property value set on it.
        /// </summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _floats = new Dictionary<string, float>(source._floats);
            _colors = new Dictionary<string, Color>(source._colors);
            _vectors = new Dictionary<string, Vector4>(source._vectors);
            _textures = new Dictionary<string, Texture>(source._textures);
        }

        public Shader shader { get; set; }

        public Texture mainTexture
        {
            get
            {
                Texture texture;
                return _textures.TryGetValue(MainTextureName, out texture) ? texture : null;
            }
            set { _textures[MainTextureName] = value; }
        }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public void SetColor(string name, Color value)
        {
            _colors[name] = value;
        }

        public void SetVector(string name, Vector4 value)
        {
            _vectors[name] = value;
        }

        public void SetTexture(string name, Texture value)
        {
            _textures[name] = value;
        }
    }
}
