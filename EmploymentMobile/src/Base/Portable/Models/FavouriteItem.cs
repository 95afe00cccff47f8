/*
 * A SQLite row for an item that belongs to a user: a type string, a key, serialized data and a
 * timestamp, with an auto-increment primary key stored in the _id column. The class also defines
 * short code strings beside the Type property.
 */
using System;
using SQLite;

namespace Employment.Mobile.Base.Portable.Models
{
    public class FavouriteItem
    {
        public const string JobSearchType = "FJS";
        public const string JobDetailsType = "FJ";
        public const string ProviderSearchType = "FPS";
        public const string ProviderDetailsType = "FP";
        public const string JobSearchKeywordType = "FJSK";
        public const string JobDetailsViewedType = "FJV";
        public const string LocationType = "FL";
        public const string NewsViewed = "NV";


        [PrimaryKey, AutoIncrement, Column(@"_id")]
        public int ID { get; set; }
        public string Type { get; set; }
        public string Key { get; set; }
        public string Data { get; set; }
        public DateTime Timestamp { get; set; }
        public string UserID { get; set; }
    }
}
