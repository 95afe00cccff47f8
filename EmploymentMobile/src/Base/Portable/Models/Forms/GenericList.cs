/*
 * Describes a list for display: its title, description, headers, sorting options, separator,
 * images, pull-to-refresh setting and items. The separator colour, cell style, fixed item height
 * (-1) and empty-list text start with set defaults that callers may override.
 */
using System.Collections.Generic;

namespace Employment.Mobile.Base.Portable.Models.Forms
{
    public class GenericList
    {
        public string SeperatorColor { get; set; } = "#555555";
        public string CellStyle { get; set; } = "SimpleListViewStyle";
        public int FixedItemHeight { get; set; } = -1;
        public string NoItemsInList { get; set; } = "No items in the list";
        public string Title { get; set; }
        public bool CanSort { get; set; }
        public Dictionary<string, object> SortBy { get; set; }
        public string Description { get; set; }
        public string ListHeaderLeft { get; set; }
        public string ListHeaderRight { get; set; }
        public bool HasSeperator { get; set; }
        public object LoadingImage { get; set; }
        public object ErrorImage { get; set; }
        public bool IsPullToRefreshEnabled { get; set; }
        public List<GenericListItem> Items { get; set; }
    }
}
