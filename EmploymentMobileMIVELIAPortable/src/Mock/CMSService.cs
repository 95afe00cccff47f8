/*
 * Serves published CMS lists, pages and media by unique key and keeps each result in an in-memory
 * dictionary for the life of the instance. The constructor seeds the list cache with one hardcoded
 * entry, so that key never reaches the network. For any other key, the first call builds a URL
 * from AppMetaData.Current.BaseServiceUri and fetches it through the IWebServiceClient. Every
 * later call for the same key returns the stored object, and no entry is ever replaced.
 */
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Models.CMS;
using Employment.Mobile.Base.Portable.Services.Interface;
using Employment.Mobile.SystemPortable.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Employment.Mobile.MIVELIA.Portable.Mock
{
    /// <summary>
    /// Implements ICMSService with three independent caches, one per kind of content.
    /// </summary>
    public class CMSService : ICMSService
    {
        /// <summary>
        /// The expression body resolves IWebServiceClient from ServiceFactory each time the
        /// property is read, not once at construction.
        /// </summary>
        IWebServiceClient _webServiceClient => Base.Portable.IoC.ServiceFactory.Resolve<IWebServiceClient>();

        //Hardcoded objects for UI testing 
        Dictionary<string, List<PublishedListItem>> CachedListItems = new Dictionary<string, List<PublishedListItem>>();
        /// <summary>
        /// Keyed by the same unique key that is sent to the server; each entry is kept until the
        /// instance is discarded.
        /// </summary>
        Dictionary<string, PublishedPage> CachedPages = new Dictionary<string, PublishedPage>();
        Dictionary<string, PublishedMedia> CachedMedia = new Dictionary<string, PublishedMedia>();

        /// <summary>
        /// Only the list cache is seeded here; the page and media caches start empty.
        /// </summary>
        public CMSService()
        {
            // The JSON holds six list items that share one ListId, with DisplayOrder values 1
            // through 6.
            List<PublishedListItem> internshipFeedbackQuestions = JsonConvert.DeserializeObject<List<PublishedListItem>>(
                @"[{""ListItemId"":3291,""ListId"":3056,""ParentListItemId"":null,""DisplayOrder"":1,""Title"":""Internship jobseeker question 6"",""Code"":""JQ6"",""Value"":""Overall, I enjoyed the internship"",""Description"":null},{""ListItemId"":3292,""ListId"":3056,""ParentListItemId"":null,""DisplayOrder"":2,""Title"":""Internship jobseeker question 5"",""Code"":""JQ5"",""Value"":""The internship has prepared me for future employment"",""Description"":null},{""ListItemId"":3293,""ListId"":3056,""ParentListItemId"":null,""DisplayOrder"":3,""Title"":""Internship jobseeker question 4"",""Code"":""JQ4"",""Value"":""I was able to perform my work in a safe environment"",""Description"":null},{""ListItemId"":3294,""ListId"":3056,""ParentListItemId"":null,""DisplayOrder"":4,""Title"":""Internship jobseeker question 3"",""Code"":""JQ3"",""Value"":""I got helpful feedback on my work"",""Description"":null},{""ListItemId"":3295,""ListId"":3056,""ParentListItemId"":null,""DisplayOrder"":5,""Title"":""Internship jobseeker question 2"",""Code"":""JQ2"",""Value"":""My supervisor helped me develop my work skills"",""Description"":null},{""ListItemId"":3296,""ListId"":3056,""ParentListItemId"":null,""DisplayOrder"":6,""Title"":""Internship jobseeker question 1"",""Code"":""JQ1"",""Value"":""The tasks were appropriate for my skills"",""Description"":null}]");
            // Because of this entry, GetPublishedList("IFQJ") returns these six items without
            // calling the web service.
            CachedListItems.Add("IFQJ", internshipFeedbackQuestions);
        }


        public async Task<List<PublishedListItem>> GetPublishedList(string uniqueKey)
        {
            // A key that is already present is returned even if its stored value is null, so a
            // null response from the server is cached like any other result.
            if (!CachedListItems.ContainsKey(uniqueKey))
            {
                // The key is appended to the query string as it is, so the same key always
                // produces the same URL.
                string url = AppMetaData.Current.BaseServiceUri + "cms/GetPublishedList/?uniqueKey=" + uniqueKey;
                CachedListItems.Add(uniqueKey, await _webServiceClient.GetAsync<List<PublishedListItem>>(url));
            }
            // Reads back through the dictionary, so the caller gets the same list instance that
            // later callers will get.
            return CachedListItems[uniqueKey];
        }

        /// <summary>
        /// Follows the same rule as GetPublishedList: the first call for a key fetches and stores
        /// the result, and later calls reuse it.
        /// </summary>
        public async Task<PublishedPage> GetPublishedPage(string uniqueKey)
        {
            if (!CachedPages.ContainsKey(uniqueKey))
            {
                string url = AppMetaData.Current.BaseServiceUri + "cms/GetPublishedPage/?uniqueKey=" + uniqueKey;
                CachedPages.Add(uniqueKey, await _webServiceClient.GetAsync<PublishedPage>(url));
            }
            return CachedPages[uniqueKey];
        }

        /// <summary>
        /// Follows the same rule as GetPublishedList, using the media cache and the
        /// GetPublishedMedia endpoint.
        /// </summary>
        public async Task<PublishedMedia> GetPublishedMedia(string uniqueKey)
        {
            if (!CachedMedia.ContainsKey(uniqueKey))
            {
                string url = AppMetaData.Current.BaseServiceUri + "cms/GetPublishedMedia/?uniqueKey=" + uniqueKey;
                CachedMedia.Add(uniqueKey, await _webServiceClient.GetAsync<PublishedMedia>(url));
            }
            return CachedMedia[uniqueKey];
        }

        public void ClearCache()
        {
            throw new NotImplementedException();
        }

        public Task<bool> IsFeatureEnabled(string uniqueKey)
        {
            throw new NotImplementedException();
        }

        public Task<MediaItemMetadata> GetMediaItemMetadata(string uniqueKey)
        {
            throw new NotImplementedException();
        }

        public string GetMediaFileName(string uniqueKey)
        {
            throw new NotImplementedException();
        }

        public Task<string> GetValueFromPublishedListWithOverride(string uniqueKey, string code, string defaultValue = "")
        {
            throw new NotImplementedException();
        }
    }
}
