/*
 * Holds a news article for display: an image link, image bytes or a local path, a blurb, a
 * click-through title and text, a viewed flag, created and expiry dates, a page id and HTML
 * content. It can be built empty, from the three text fields, or from JSON.
 */
using System;
using Newtonsoft.Json;

namespace Employment.Mobile.Base.Portable
{
    public class NewsItem
    {
        public string ImageURL
        {
            get;
            set;
        }

        public byte[] ImageFileByteArray
        {
            get;
            set;
        }

        public string ImageFilePath 
        { 
            get; 
            // Defaults to an empty string rather than null, so its content can be tested without a
            // null check.
            set; 
        } = string.Empty;

        public string Blurb
        {
            get;
            set;
        }

        public string ClickThroughTitle
        {
            get;
            set;
        }

        public string ClickThroughText
        {
            get;
            set;
        }

        public bool Viewed
        {
            get;
            set;
        }

        public DateTime DateCreated
        {
            get;
            set;
        }

        public DateTime ExpiryDate
        {
            get;
            set;
        }

        public int PageID
        { 
            get; 
            set; 
        }

        /// <summary>
        /// Gets the HTML formatted article content.
        /// </summary>
        public string HtmlContent
        {
            get;
            set;
        }

        public NewsItem()
        {
        }

        public NewsItem(string blurb, string clickThroughTitle, string clickThroughText)
        {
            Blurb = blurb;

            ClickThroughTitle = clickThroughTitle;

            ClickThroughText = clickThroughText;
        }

        /// <summary>
        /// Maps JSON members to properties through Json.NET's default rules. A JSON null literal
        /// yields a null NewsItem.
        /// </summary>
        public static NewsItem PopulateFromJSON(string json)
        {
            return JsonConvert.DeserializeObject<NewsItem>(json);
        }
    }
}
