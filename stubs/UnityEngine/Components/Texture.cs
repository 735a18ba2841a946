// Stand-in for UnityEngine's Texture (no GPU here): the size every texture has.
namespace UnityEngine
{
    public class Texture : Object
    {
        protected int _width;
        protected int _height;

        public virtual int width
        {
            get { return _width; }
        }

        public virtual int height
        {
            get { return _height; }
        }
    }
}
