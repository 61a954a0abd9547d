// Stand-in for Unity's Graphics and GL (UnityEngine): no GPU, so blits and clears do nothing.
namespace UnityEngine
{
    public static class Graphics
    {
        /// <summary>
        /// Nothing is drawn, so dest keeps its pixels, unlike Unity, which renders source into
        /// dest.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }
}
