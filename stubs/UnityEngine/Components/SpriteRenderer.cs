// Stand-in for UnityEngine's SpriteRenderer (no renderer here): holds its sprite and colour.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        private static Material _spritesDefault;

        public SpriteRenderer()
        {
            // As in Unity, a new sprite renderer draws with the shared built-in sprite material.
            if (_spritesDefault == null)
            {
                _spritesDefault = new Material(Shader.Find("Sprites/Default"));
                _spritesDefault.name = "Sprites-Default";
            }
            sharedMaterial = _spritesDefault;
        }

        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }
}
