/*
 * A contract for reading published CMS content by unique key: lists, pages, media, media metadata
 * and file names, and feature flags.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Employment.Mobile.Base.Portable.Models.CMS;

namespace Employment.Mobile.Base.Portable.Services.Interface
{
    public interface ICMSService
    {
        Task<List<PublishedListItem>> GetPublishedList(string uniqueKey);
        /// <summary>
        /// Looks up the value for a code in a published list; defaultValue is an empty string when
        /// the caller leaves it out.
        /// </summary>
        Task<string> GetValueFromPublishedListWithOverride(string uniqueKey, string code, string defaultValue = "");
        Task<PublishedPage> GetPublishedPage(string uniqueKey);
        Task<PublishedMedia> GetPublishedMedia(string uniqueKey);
        Task<bool> IsFeatureEnabled(string uniqueKey);
        Task<MediaItemMetadata> GetMediaItemMetadata(string uniqueKey);
        string GetMediaFileName(string uniqueKey);
    }
}
