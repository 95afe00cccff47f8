using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable.Helpers;
using System;
using System.Threading.Tasks;

namespace Employment.Mobile.Base.Portable
{
    /// <summary>
    /// Pre-fills the local caches for files and reference codes.
    /// </summary>
    public class DownloadDataService
    {
        /// <summary>
        /// Get a list of file from File storage server and save them to cache
        /// </summary>
        /// <param name="fileNames"></param>
        /// <returns></returns>
        public async Task DownloadFilesAsync(string[] fileNames)
        {
            // FileLastCheckTime is read once and used as the timestamp for any downloaded file
            // that comes back without its own storage timestamp.
            var appSettingsService = ServiceFactory.Resolve<IAppSettingsService>();
            var timestamp = appSettingsService.Get<DateTime>("FileLastCheckTime");
            var fileStorageService = ServiceFactory.Resolve<IFileStorageService>();

            var DownloadFileCache = ServiceFactory.Resolve<DownloadFileDAL>();
            foreach (var fileName in fileNames)
            {
                var cacheFile = DownloadFileCache.Get<DownloadFile>(fileName);
                if (cacheFile != null)
                {
                    // A cached entry whose LastUpdatedDate is not earlier than
                    // FileStorageTimeStamp counts as current and is skipped.
                    if (cacheFile.LastUpdatedDate.CompareTo(cacheFile.FileStorageTimeStamp) >= 0)
                        continue;
                }

                cacheFile = await fileStorageService.GetFileAsync(fileName);

                // Only files that exist are saved. A missing file leaves any earlier cache entry
                // as it was.
                if (cacheFile != null && cacheFile.Exists)
                {
                    if (DateTimeHelper.IsNullOrEmpty(cacheFile.FileStorageTimeStamp))
                    {
                        cacheFile.FileStorageTimeStamp = timestamp;
                    }

                    // Setting LastUpdatedDate equal to the storage timestamp marks the entry as
                    // current for the check above.
                    cacheFile.LastUpdatedDate = cacheFile.FileStorageTimeStamp;
                    DownloadFileCache.Save(cacheFile);
                }
            }
        }

        /// <summary>
        /// Gets the ADW codes with related codes for each type and saves them to local cache
        /// </summary>
        /// <param name="adwService"></param>
        /// <param name="codeTypes"></param>
        public static async Task DownloadAdwCodesAsync(IAdwService adwService, string[] codeTypes)
        {
            foreach (var codeType in codeTypes)
            {
                // Codes are fetched one type at a time and in order. The two true flags are passed
                // through to GetAdwCodes unchanged.
                await adwService.GetAdwCodes(codeType, true, true);
            }
        }

        /// <summary>
        /// Gets the related ADW codes for each type and saves them to local cache
        /// </summary>
        /// <param name="adwService"></param>
        /// <param name="relatedCodeTypes"></param>
        public static async Task DownloadAdwRelatedCodesAsync(IAdwService adwService, string[] relatedCodeTypes)
        {
            foreach (var relatedCodeType in relatedCodeTypes)
            {
                await adwService.GetRelatedCodes(relatedCodeType, string.Empty);
            }
        }
    }
}
