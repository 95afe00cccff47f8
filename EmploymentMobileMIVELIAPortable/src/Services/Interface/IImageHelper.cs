/*
 * Finds an image's height for a given width while keeping its aspect ratio, from a path or from
 * bytes, and compresses image bytes.
 */
namespace Employment.Mobile.MIVELIA.Portable.Services.Interface
{
    public interface IImageHelper
    {
        double GetImageHeightRatioMaintainingAspectRatio(string imageLocation, double width);
        double GetImageHeightRatioMaintainingAspectRatio(byte[] imageBytes, double width);
        byte[] CompressImage(byte[] imageBytes, float quality);
    }
}
