/*
 * A contract for reading free storage space as a long.
 */
using Employment.Mobile.Base.Portable.Models;

namespace Employment.Mobile.Base.Portable.Services.Interface
{
    public interface IFileService
    {
        long GetAvailableFreeSpace();
    }
}
