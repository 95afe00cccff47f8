/*
 * Holds one entry of a published list, with an optional parent link, a display order and free-form
 * key/value extension properties; SelectedIndex starts at -1.
 */
using Employment.Mobile.SystemPortable.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Employment.Mobile.Base.Portable.Models.CMS
{
    public class PublishedListItem
    {
        public int ListItemId { get; set; }
        public int ListId { get; set; }
        public virtual int? ParentListItemId { get; set; }
        public int DisplayOrder { get; set; }
        public string Title { get; set; }
        public string Code { get; set; }
        public string AnswerCode { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
        public List<KeyValuePair<string, string>> ExtensionProperties { get; set; }
        public int SelectedIndex { get; set; } = -1;

        /// <summary>
        /// Finds the first extension property whose key matches, ignoring case. A null list, a
        /// missing key or a null value all give an empty string, because the default pair
        /// FirstOrDefault returns has a null Value.
        /// </summary>
        public string GetExtensionProperty(string key)
        {
            return ExtensionProperties?.FirstOrDefault(a => string.Equals(a.Key, key, StringComparison.InvariantCultureIgnoreCase)).Value ?? string.Empty;
        }
    }
}
