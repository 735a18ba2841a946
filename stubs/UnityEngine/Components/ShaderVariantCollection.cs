// Stand-in for UnityEngine's ShaderVariantCollection (no GPU here): records that it was warmed up.
namespace UnityEngine
{
    public sealed class ShaderVariantCollection : Object
    {
        public bool isWarmedUp { get; private set; }

        /// <summary>
        /// Unity compiles the collection's shader variants here; with no GPU there is nothing to compile.
        /// </summary>
        public void WarmUp()
        {
            isWarmedUp = true;
        }
    }
}
