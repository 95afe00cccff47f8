/*
 * Describes a menu or list entry that is both a SQLite row, keyed by an auto-incremented _id, and
 * a JSON object, plus event arguments carrying one such entry. Constructors fill common field
 * combinations, and each sets ShowArrow to true unless a showArrow argument says otherwise.
 */
using System;
using Newtonsoft.Json;
using SQLite;

namespace Employment.Mobile.Base.Portable
{

    public class LinkEventArgs : EventArgs
    {
        public LinkItem Link { get; set; }

        /// <summary>
        /// Starts with a fresh LinkItem, so Link is non-null until a caller replaces it.
        /// </summary>
        public LinkEventArgs()
        {
            Link = new LinkItem();
        }
    }

    public class LinkItem
    {
        [PrimaryKey, AutoIncrement, Column("_id")]
        public int Id { get; set; }
        /// <summary>
        /// Several properties use a different JSON name: Name is UIScreenName, IconImageName is
        /// IconFileName, TitleColor is TitleColour, BackgroundHexColor is BackgroundColour and
        /// IsLock is Lock. Renaming these properties in C# leaves the JSON unchanged, but editing
        /// the attributes does not.
        /// </summary>
        [JsonProperty("UIScreenName")]
        public string Name { get; set; }
        public MenuType MenuType { get; set; }
        public string Title { get; set; }
        [JsonProperty("IconFileName")] 
        public string IconImageName { get; set; }
        public ListItemType ItemType { get; set; }
        public string Data { get; set; }
        [JsonProperty("TitleColour")]
        public string TitleColor { get; set; }
        [JsonProperty("BackgroundColour")]
        public string BackgroundHexColor { get; set; }
        public bool ShowArrow { get; set; }
        public bool ReuseAndroidScreen { get; set; }
        /// <summary>
        /// IsBaseViewLibrary and HtmlData are skipped by JSON but still carry no SQLite ignore
        /// marker.
        /// </summary>
        [JsonIgnore]
        public bool IsBaseViewLibrary { get; set; }
        [JsonIgnore]
        public string HtmlData { get; set; }   
        [JsonProperty("Lock")]
        public bool IsLock { get; set; }
        public string AssemblyName { get; set; }
        public bool HiddenByDefault { get; set; }

        /// <summary>
        /// GetAll&lt;LinkItem&gt; needs this constructor through its new() constraint. ItemType
        /// keeps its default here, whereas every other constructor sets Item.
        /// </summary>
        public LinkItem()
        {
            ShowArrow = true;
        }

        public LinkItem(string title, string name)
        {
            Title = title;
            Name = name;
            ItemType = ListItemType.Item;
            ShowArrow = true;
        }

        public LinkItem(string title, string name, MenuType menuType, bool hidden = false)
        {
            Title = title;
            Name = name;
            MenuType = menuType;
            ItemType = ListItemType.Item;
            ShowArrow = true;
            HiddenByDefault = hidden;
        }

        /// <summary>
        /// Colours default to empty strings here, so they are "" rather than null when omitted.
        /// </summary>
        public LinkItem(string title, string name, string iconImageName, MenuType menuType, string titleColor = "", string backgroundHexColor = "", bool showArrow = true)
        {
            Title = title;
            Name = name;
            IconImageName = iconImageName;
            MenuType = menuType;
            ItemType = ListItemType.Item;
            TitleColor = titleColor;
            BackgroundHexColor = backgroundHexColor;
            ShowArrow = showArrow;
        }

        public LinkItem(string title, string name, string iconImageName, MenuType menuType, string data)
        {
            Title = title;
            Name = name;
            IconImageName = iconImageName;
            MenuType = menuType;
            Data = data;
            ItemType = ListItemType.Item;
            ShowArrow = true;
        }

        public LinkItem(string title, string name, string iconImageName, MenuType menuType, string data, bool isBaseViewLibrary)
        {
            Title = title;
            Name = name;
            IconImageName = iconImageName;
            MenuType = menuType;
            Data = data;
            ItemType = ListItemType.Item;
            ShowArrow = true;
            IsBaseViewLibrary = isBaseViewLibrary;
        }
    }
}
