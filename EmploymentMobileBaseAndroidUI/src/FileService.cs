/*
 * Reports how many bytes are free for the app on the file system that holds the personal folder,
 * using StatFs on that path.
 */
using System;
using Android.OS;
using Employment.Mobile.Base.Portable.Services.Interface;

namespace Employment.Mobile.Base.AndroidUI
{
    public class FileService : IFileService
    {
        public long GetAvailableFreeSpace()
        {
            var path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            var statFs = new StatFs(path);
            return statFs.AvailableBytes;
        }
    }
}
