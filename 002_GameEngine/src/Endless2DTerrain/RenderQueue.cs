/*
 * Render-queue constants for the front plane, detail plane and background.
 */
namespace Endless2DTerrain
{
    public static class RenderQueue
    {
        public const int FrontPlane = 2999;
        public const int DetailPlane = 2;
        public const int Background = 0;
    }
}
