using System;
using System.Threading.Tasks;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// lastUpdatedOn must be UTC. Content passed to CreateDownloadFile is limited to MaxFileSize
    /// bytes.
    /// </summary>
    public interface IFileStorageService
    {
        /// <summary>
        /// Create a DownloadFile
        /// </summary>
        /// <param name="content">Bytes up to MaxFileSize</param>
        /// <param name="fileName">File name</param>
        /// <returns>DownloadFile model</returns>
        DownloadFile CreateDownloadFile(byte[] content, string fileName);

        /// <summary>
        /// Get File Storage
        /// </summary>
        /// <param name="lastUpdatedOn">UTC timestamp</param>
        Task<FileStorage> GetNewFiles(string appName, string version, DateTime lastUpdatedOn);

        Task<DownloadFile> GetFileAsync(string fileName);

        Task<string> LoadFileContentAsync(string fileName);

        /// <summary>
        /// Marked Obsolete, so callers get a compiler warning. New code calls LoadFileContentAsync
        /// instead.
        /// </summary>
        [Obsolete("Use LoadFileContentAsync")]
        Task<string>
            LoadFileContentIfUpdatedAsync(string
                fileName);

        void RemoveCacheFileInfo(string cachedFileName);
    }
}
