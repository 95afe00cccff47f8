// The platform half of Xamarin.Essentials for the Android host stand-in: the device's file picker.
// The stand-in's "user" picks the files a test has put in AndroidHost.DataDir/file-picker (in name
// order); when none waits there the picker stays open until it is answered as the phone's picker
// app answers (AndroidHost.FinishExternal with the file's URI, or Canceled).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Host;

namespace Xamarin.Essentials
{
    public class FilePickerFileType
    {
        readonly IDictionary<DevicePlatform, IEnumerable<string>> fileTypes;
        public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes) { this.fileTypes = fileTypes; }

        /// <summary>The types (MIME types on Android) given for this device's platform.</summary>
        public IEnumerable<string> Value => fileTypes != null && fileTypes.TryGetValue(DeviceInfo.Platform, out var v) ? v : Enumerable.Empty<string>();
    }

    public class PickOptions
    {
        public PickOptions() { }
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }

    public abstract class FileBase
    {
        internal FileBase(string fullPath) { FullPath = fullPath; FileName = Path.GetFileName(fullPath); }
        public string FullPath { get; }
        public string FileName { get; set; }
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath) { }
    }

    public static class FilePicker
    {
        /// <summary>
        /// Shows the device's picker (an external ACTION_GET_CONTENT intent) and returns the file chosen,
        /// moved (a file waiting in DataDir/file-picker) or copied (a file the picker answers with) to the
        /// app's cache as a phone copies it; null when the picker is cancelled.
        /// </summary>
        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            var types = options?.FileTypes?.Value?.ToArray() ?? new string[0];
            var intent = new Intent(Intent.ActionGetContent).SetType("*/*").AddCategory(Intent.CategoryOpenable);
            if (types.Length > 0) intent.PutExtra("android.intent.extra.MIME_TYPES", types);
            var chooser = Intent.CreateChooser(intent, options?.PickerTitle).SetFlags(ActivityFlags.NewTask);

            var queue = Path.Combine(AndroidHost.DataDir, "file-picker");
            var chosen = Directory.Exists(queue) ? Directory.GetFiles(queue).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
            if (chosen != null)
            {
                Application.Context.StartActivity(chooser);
                return Task.FromResult(new FileResult(ToCache(chosen, File.Move)));
            }
            var picked = new TaskCompletionSource<FileResult>();
            AndroidHost.StartExternal(chooser, (result, data) => picked.TrySetResult(
                result == Result.Ok && data?.Data?.Path is string path && File.Exists(path) ? new FileResult(ToCache(path, File.Copy)) : null));
            return picked.Task;
        }

        static string ToCache(string file, Action<string, string> put)
        {
            var cache = Directory.CreateDirectory(Path.Combine(AndroidHost.DataDir, "cache", Guid.NewGuid().ToString("N"))).FullName;
            var copy = Path.Combine(cache, Path.GetFileName(file));
            put(file, copy);
            return copy;
        }
    }
}
