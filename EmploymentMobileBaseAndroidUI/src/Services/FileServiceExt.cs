using Android.Content;
using Android.Net;
using Employment.Mobile.Base.Portable.Services;

namespace Employment.Mobile.Base.AndroidUI.Services
{
    public static class FileServiceExt
    {

        public static Android.Net.Uri GetAbsoluteUriForFile(this Context context, string path)
        {

            return Uri.Parse("file://" + path);

        }

    }
}
