/*
 * Resolves files for Android APIs: it wraps a path from the file service as a file Uri, reads a
 * file's bytes through either the content resolver or the file service, and reports a content
 * Uri's size.
 */
using System;
using Android.Content;
using Android.Net;
using Android.OS;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;
using Java.IO;

namespace Employment.Mobile.Base.AndroidUI.Shared
{
    public static class FileUtilities
    {
        public static Android.Net.Uri GetUri(string fileName)
        {
			File file = new File(ServiceFactory.Resolve<Portable.Services.FileService>().GetFullFilePath(fileName));

			return Android.Net.Uri.FromFile(file);
        }

        public static byte[] GetFileContent(string resourceUrl, Context context)
        {
            byte[] ret;

            // Only the exact lowercase content: prefix, compared ordinally, goes to the content
            // resolver; anything else is treated as a path for the file service.
            var isContentType = resourceUrl.StartsWith("content:", StringComparison.Ordinal);
            if (isContentType)
            {
                ret = context.ContentResolver.OpenInputStream(Android.Net.Uri.Parse(resourceUrl)).ReadFully();
            }
            else
                ret = ServiceFactory.Resolve<Portable.Services.FileService>().GetFileAsBytesExplicit(resourceUrl);

            return ret;
        }

        public static long GetFileSize(Android.Net.Uri videoUrl, Context context)
        {
            try
            {
                var fileDescriptor = context.ContentResolver.OpenFileDescriptor(videoUrl, "r");
                return fileDescriptor.StatSize;
            }
            catch (FileNotFoundException)
            {
                // -99 marks a missing file or denied access, so callers must check for it before
                // using the size.
                return -99;
            }
            catch (Java.Lang.SecurityException)
            {
                return -99;
            }
        }
    }
}
