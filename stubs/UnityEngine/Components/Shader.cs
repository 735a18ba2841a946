// Stand-in for UnityEngine's Shader (no GPU here): a named shader; Find gives the one shader of each name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _byName = new Dictionary<string, Shader>();

        /// <summary>
        /// There is no shader source to search here, so every name is known: the first call with a name
        /// makes its shader and later calls return that same one.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!_byName.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                _byName[name] = shader;
            }
            return shader;
        }
    }
}
