/*
 * Scans a barcode asynchronously and returns its content as a string.
 */
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable.Services.Interface
{
    public interface IBarcodeScanner
    {
        Task<string> ScanBarcode();
    }
}
