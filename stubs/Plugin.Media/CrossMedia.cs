// Stands in for Xam.Plugin.Media's CrossMedia: camera and photo library access of a device that has no camera.
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        readonly ConcurrentQueue<string> _photosToPick = new ConcurrentQueue<string>();

        public bool IsCameraAvailable => false;
        public bool IsTakePhotoSupported => false;
        public bool IsPickPhotoSupported => true;

        /// <summary>The user picks this file at the next PickPhotoAsync (set up by a test).</summary>
        public void QueuePickedPhoto(string path) => _photosToPick.Enqueue(path);

        /// <summary>
        /// The next queued file, as it is (no resizing or recompression); null, as when the user
        /// cancels, if none is queued.
        /// </summary>
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
            => Task.FromResult(_photosToPick.TryDequeue(out var path) ? new MediaFile(path) : null);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
            => Task.FromException<MediaFile>(new NotSupportedException("No camera available."));
    }
}
