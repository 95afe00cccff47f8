// Stands in for FFImageLoading.Forms.Platform's CachedImageRenderer.Init that the Android start-up calls.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        /// <summary>
        /// Nothing to register: CachedImage is an Image, which the host's own image renderer draws.
        /// </summary>
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}
