/*
 * Downloads files from the file-storage server, writes them to device storage and keeps a
 * DownloadFile record for each in a local cache, with LastUpdatedDate and FileStorageTimeStamp
 * deciding freshness. A record is stale when LastUpdatedDate is earlier than FileStorageTimeStamp.
 * After each successful download the two are set equal, so the next load reads from disk.
 * LoadFileContentIfUpdatedAsync delegates to LoadFileContentAsync, which uses
 * GetFileAndReturnMetadataAsync for the download itself. CreateDownloadFile stores bytes that are
 * already in hand, and RemoveCacheFileInfo drops a record.
 */
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Services;
using Employment.Mobile.SystemPortable.Helpers;
using Serilog;
using System;
using System.Threading.Tasks;

namespace Employment.Mobile.Base.Portable
{
    public class FileStorageService : IFileStorageService
    {
        IAppSettingsService _appSettingsService => ServiceFactory.Resolve<IAppSettingsService>();
        FileService _fileService => ServiceFactory.Resolve<FileService>();
        IWebServiceClient _webServiceClient => ServiceFactory.Resolve<IWebServiceClient>();
        /// <summary>
        /// All four dependencies are resolved from ServiceFactory on each access, and this class
        /// keeps no state of its own.
        /// </summary>
        DownloadFileDAL _downloadFileCache => ServiceFactory.Resolve<DownloadFileDAL>();


        /// <summary>
        /// Create a DownloadFile object from content
        /// </summary>
        /// <param name="content"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public DownloadFile CreateDownloadFile(byte[] content, string fileName)
        {
            var downloadFile = new DownloadFile
            {
                FileName = fileName
            };

            // If content is null or empty, or the save fails, a record is still cached with only
            // FileName set and Exists false.
            if (content != null && content.Length > 0)
            {
                if (_fileService.SaveFileFromBytes(fileName, content))
                {
                    // On success FileName changes from the name passed in to the full device path,
                    // and both timestamps are set to the same current time, so the record counts
                    // as up to date.
                    downloadFile.FileName = _fileService.GetFullFilePath(fileName);
                    downloadFile.LastUpdatedDate = downloadFile.FileStorageTimeStamp = DateTimeHelper.CurrentDateTime;
                    // The leading dot is removed, so "guide.pdf" gives "pdf".
                    downloadFile.FileExtension = _fileService.GetFileExtension(fileName).TrimStart('.');
                    downloadFile.Exists = true;
                }
            }
            //cache download file info
            _downloadFileCache.Save(downloadFile);
            return downloadFile;
        }

        /// <summary>
        /// Gets new files saved in filestorage
        /// </summary>
        /// <param name="appName"></param>
        /// <param name="version"></param>
        /// <param name="lastUpdatedOn"></param>
        /// <returns></returns>
        public async Task<FileStorage> GetNewFiles(string appName, string version, DateTime lastUpdatedOn)
        {
            // The timestamp is sent to the server to seconds precision, with fractional seconds
            // dropped and no time zone or offset.
            var timestamp = lastUpdatedOn.ToString("yyyy-MM-ddTHH:mm:ss");

            Log.Verbose($"{nameof(FileStorageService)}.{nameof(GetNewFiles)}: {appName}, {version}, {timestamp}");
            return await _webServiceClient.GetAsync<FileStorage>($"{_webServiceClient.BaseServiceUriString}FileStorage/?appName={appName}&version={version}&timestamp={timestamp}");
        }

        /// <summary>
        /// Get file from filestorage via url
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public async Task<DownloadFile> GetFileAsync(string fileName)
        {
            Log.Verbose($"{nameof(FileStorageService)}.{nameof(GetFileAsync)}: {fileName}");
            return await _webServiceClient.GetFileAndReturnMetadataAsync(fileName, _webServiceClient.BaseFileStorageUri + fileName);
        }

        /// <summary>
        /// Get file content from cache if cached and up to date, otherwise from filestorage server and save to cache
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public async Task<string> LoadFileContentAsync(string fileName)
        {
            Log.Verbose($"{nameof(FileStorageService)}.{nameof(LoadFileContentAsync)}: fileName {fileName}");
            var content = string.Empty;
            var cacheFile = _downloadFileCache.Get<DownloadFile>(fileName);

            // A download happens when there is no record, the record has Exists false, or its
            // LastUpdatedDate is earlier than FileStorageTimeStamp.
            if (cacheFile == null || !cacheFile.Exists || cacheFile.LastUpdatedDate.CompareTo(cacheFile.FileStorageTimeStamp) < 0)
            {
                //download from server
                cacheFile = await _webServiceClient.GetFileAndReturnMetadataAsync(fileName, _webServiceClient.BaseFileStorageUri + fileName);

                if (cacheFile != null && cacheFile.Exists)
                {
                    if (DateTimeHelper.IsNullOrEmpty(cacheFile.FileStorageTimeStamp))
                    {
                        // If the server gave no timestamp, the app setting "FileLastCheckTime" is
                        // used so the record still has a value to compare against.
                        cacheFile.FileStorageTimeStamp = _appSettingsService.Get<DateTime>("FileLastCheckTime");
                    }

                    // Setting LastUpdatedDate equal to FileStorageTimeStamp marks the record as
                    // current. The comparison above then skips the download until a newer
                    // timestamp is stored.
                    cacheFile.LastUpdatedDate = cacheFile.FileStorageTimeStamp;
                    _downloadFileCache.Save(cacheFile);
                }
            }

            //load file content
            if (cacheFile != null)
            {
                // Content is read by the name passed in, not the stored full path, whenever a
                // record exists, including one the download returned with Exists false.
                content = _fileService.GetFileAsString(fileName);
            }

            return content;
        }

        /// <summary>
        /// Loads file content when it is not cached or the cached copy is out of date, otherwise returns an empty string
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public async Task<string> LoadFileContentIfUpdatedAsync(string fileName)
        {
            Log.Verbose($"{nameof(FileStorageService)}.{nameof(LoadFileContentIfUpdatedAsync)}: {fileName}");
            var content = string.Empty;
            var cacheFile = _downloadFileCache.Get<DownloadFile>(fileName);

            // Unlike LoadFileContentAsync, Exists is not checked here, so a record with Exists
            // false and equal dates returns an empty string without downloading.
            if (cacheFile == null || cacheFile.LastUpdatedDate.CompareTo(cacheFile.FileStorageTimeStamp) < 0)
            {
                content = await LoadFileContentAsync(fileName);
            }

            return content;
        }

        /// <summary>
        /// Removes cached file metadata
        /// </summary>
        /// <param name="cachedFileName"></param>
        public void RemoveCacheFileInfo(string cachedFileName)
        {
            var fileName = cachedFileName;

            // Only the last extension is removed before the lookup: "terms.v2.json" looks up
            // "terms.v2". Only the cached record is deleted; no file on the device is removed.
            if (cachedFileName.Contains("."))
            {
                fileName = cachedFileName.Substring(0, cachedFileName.LastIndexOf('.'));
            }

            var cachedFile = _downloadFileCache.Get<DownloadFile>(fileName);

            if (cachedFile != null)
            {
                _downloadFileCache.Delete(cachedFile);
            }
        }
    }
}
