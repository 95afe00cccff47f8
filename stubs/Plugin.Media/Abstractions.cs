// Stands in for Xam.Plugin.Media's MediaFile, PickMediaOptions, StoreCameraMediaOptions and PhotoSize.
using System;
using System.IO;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full,
        Medium
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        /// <summary>JPEG quality, 0 to 100.</summary>
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public bool AllowCropping { get; set; }
    }

    /// <summary>A photo taken or picked: the file at Path.</summary>
    public class MediaFile
    {
        public MediaFile(string path) => Path = path ?? throw new ArgumentNullException(nameof(path));

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }
}
