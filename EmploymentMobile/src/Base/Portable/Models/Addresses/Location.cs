/*
 * Plain data holder for a location: a code, a level and a display label, plus the state, region
 * and area, each given as a code and a name.
 */
namespace Employment.Mobile.Base.Portable.Models.Addresses
{
    public class Location
    {
        public string LocationCode { get; set; }
        public byte Level { get; set; }
        public string DisplayLabel { get; set; }
        public int StateCode { get; set; }
        public string State { get; set; }
        public byte? RegionCode { get; set; }
        public string Region { get; set; }
        public string AreaCode { get; set; }
        public string Area { get; set; }
    }
}
