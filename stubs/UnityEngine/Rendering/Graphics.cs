// Stand-in for Unity's Graphics and Gizmos: drawing calls are accepted and do nothing, as nothing is drawn.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
        }

        public static void ExecuteCommandBuffer(UnityEngine.Rendering.CommandBuffer buffer)
        {
        }
    }

    public static class Gizmos
    {
        private static Color ourColor = Color.white;

        public static Color color
        {
            get { return ourColor; }
            set { ourColor = value; }
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }
}
