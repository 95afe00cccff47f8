/*
 * Describes one list row: an image of any type, texts with their colours, a separator, a fixed
 * height (default -1), a cell style, and caller data with its type.
 */
using System;
using Newtonsoft.Json;

namespace Employment.Mobile.Base.Portable.Models.Forms
{
    public class GenericListItem
    {
        /// <summary>
        /// A string image counts only when it is non-empty, and any other image counts when it is
        /// not null. The value is computed, so it is left out of JSON.
        /// </summary>
        [JsonIgnore]
        public bool HasImage => !(Image is string image) ? Image != null : !string.IsNullOrEmpty(image);

        public int ImageWidth { get; set; } = 100;
        public string ImageSubTextColor { get; set; } = "#191919";
        public string TitleColor { get; set; } = "#3796F3";
        public string SubTitleColor { get; set; } = "#191919";
        public string DescriptionColor { get; set; } = "#191919";
        public string SeperatorColor { get; set; } = "#555555";
        public int FixedHeight { get; set; } = -1;

        public object Image { get; set; }
        public string ImageSubText { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Description { get; set; }
        public bool HasSeperator { get; set; }
        public object UserData { get; set; }
        public Type UserDataType { get; set; }
        public string CellStyle { get; set; }
    }
}
