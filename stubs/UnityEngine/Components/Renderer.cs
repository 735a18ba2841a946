// Stand-in for UnityEngine's Renderer (no renderer here): holds whether it draws, its sorting and its material.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _instance;

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial { get; set; }

        /// <summary>
        /// This renderer's own copy of its shared material, made on first use and then used as the shared
        /// material too, so changes to it touch no other renderer. Null when there is no material.
        /// </summary>
        public Material material
        {
            get
            {
                if (sharedMaterial == null)
                {
                    return null;
                }
                if (_instance == null || _instance != sharedMaterial)
                {
                    _instance = new Material(sharedMaterial);
                    _instance.name = sharedMaterial.name + " (Instance)";
                    sharedMaterial = _instance;
                }
                return _instance;
            }
        }
    }
}
